// Stand-in for the game's in-app billing agent (Google Play): products with prices; every purchase and restore is unpaid unless a test sets the product to succeed.
using System;
using System.Collections.Generic;
using System.Linq;

public enum IAPCode
{
	SUCCESS,
	ITEM_ALREADY_PURCHASED,
	PLUGIN_ERROR_MSG,
	INITIALIZATION_INCOMPLETE,
	PRODUCTS_NOTYET_LOADED,
	INTERNET_CONNECTION,
	IAP_NOT_ENABLE
}

public class IAPProduct
{
	public string m_id;
	public string m_formattedPrice;
	public string m_currencyCode;
	public double m_currencyAmount;
}

public class IAPAgent : AgentBehaviour<IAPAgent>
{
	static readonly double[] m_priceTiers = { 1.99, 0.99, 2.99, 4.99, 9.99, 19.99, 49.99, 99.99, 149.99, 199.99 };
	static HashSet<string> m_succeeding = new HashSet<string>();
	static int m_transCount;

	bool m_ready;
	HashSet<string> m_loaded = new HashSet<string>();

	// for tests only (never the game or the host): makes the purchase and restore of the product succeed, or unpaid again
	public static void setPurchaseResultForTest(string _productId, bool _succeed)
	{
		if (_succeed)
		{
			m_succeeding.Add(_productId);
		}
		else
		{
			m_succeeding.Remove(_productId);
		}
	}

	public void init(Action<IAPCode, string> _callback, string _publicKey)
	{
		PluginAgent.later(() =>
		{
			m_ready = true;
			_callback(IAPCode.SUCCESS, string.Empty);
		});
	}

	public void requestIAPProduct(string[] _ids, Action<IAPCode, string, List<IAPProduct>> _callback)
	{
		PluginAgent.later(() =>
		{
			List<IAPProduct> _products = new List<IAPProduct>();
			if (!m_ready)
			{
				_callback(IAPCode.INITIALIZATION_INCOMPLETE, "Billing not initialised", _products);
				return;
			}
			foreach (string _id in _ids.Distinct())
			{
				char _last = _id[_id.Length - 1];
				// Prices are fixed rather than read from Google Play. The id's last digit indexes
				// m_priceTiers, and any other last character gives 1.99, so "gems_3" costs 4.99,
				// always in USD.
				double _price = m_priceTiers[char.IsDigit(_last) ? _last - '0' : 0];
				_products.Add(new IAPProduct { m_id = _id, m_formattedPrice = "$" + _price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), m_currencyCode = "USD", m_currencyAmount = _price });
				m_loaded.Add(_id);
			}
			_callback(IAPCode.SUCCESS, string.Empty, _products);
		});
	}

	public void purchaseNonConsumableItem(string _productId, Action<IAPCode, string, string, string> _callback)
	{
		purchase(_productId, _callback);
	}

	public void purchaseComsumableItem(string _productId, Action<IAPCode, string, string, string> _callback)
	{
		purchase(_productId, _callback);
	}

	void purchase(string _productId, Action<IAPCode, string, string, string> _callback)
	{
		PluginAgent.later(() =>
		{
			if (!m_ready)
			{
				_callback(IAPCode.INITIALIZATION_INCOMPLETE, string.Empty, _productId, string.Empty);
			}
			else if (!m_loaded.Contains(_productId))
			{
				_callback(IAPCode.PRODUCTS_NOTYET_LOADED, string.Empty, _productId, string.Empty);
			}
			else if (m_succeeding.Contains(_productId))
			{
				_callback(IAPCode.SUCCESS, string.Empty, _productId, "GPA.TEST-" + (++m_transCount));
			}
			else
			{
				_callback(IAPCode.PLUGIN_ERROR_MSG, "Payment not completed.", _productId, string.Empty);
			}
		});
	}

	public void restorePurchases(Action<IAPCode, string, List<string>> _callback)
	{
		PluginAgent.later(() =>
		{
			// Restore lists every product set to succeed, whether or not it was ever bought here.
			List<string> _owned = m_succeeding.OrderBy(_id => _id).ToList();
			if (!m_ready)
			{
				_callback(IAPCode.INITIALIZATION_INCOMPLETE, string.Empty, new List<string>());
			}
			else if (_owned.Count == 0)
			{
				_callback(IAPCode.PLUGIN_ERROR_MSG, "No purchases to restore.", _owned);
			}
			else
			{
				_callback(IAPCode.SUCCESS, string.Empty, _owned);
			}
		});
	}
}
