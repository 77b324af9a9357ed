// Stand-in for the game's Google Analytics agent: records the events and the screen name.
using System.Collections.Generic;

public class GAAgent : AgentBehaviour<GAAgent>
{
	public List<string> m_events = new List<string>();
	public string m_screenName;

	public void sendEvent(string _category, string _action, string _label, long _value = 0)
	{
		m_events.Add(string.Format("{0}|{1}|{2}|{3}", _category, _action, _label, _value));
	}

	public void sendEcommerceEvent(string _transId, string _name, string _sku, string _category, string _currency, double _revenue, double _tax, double _shipping, double _price)
	{
		m_events.Add(string.Join("|", "ecommerce", _transId, _name, _sku, _category, _currency, _revenue, _tax, _shipping, _price));
	}

	public void setScreenName(string _name)
	{
		m_screenName = _name;
		m_events.Add("screen|" + _name);
	}
}
