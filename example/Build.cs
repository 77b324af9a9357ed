using System;
using System.IO;
using UnityEngine;
using GlobalDefination;

// Makes objects the way Unity's scene files and prefabs hold them: a name, a place in the hierarchy, components and the
// inspector fields the game's code reads. Objects made inside prefab() are templates outside the scene.
public static class Build
{
	private static bool s_inPrefab;

	// a prefab registered under its Resources path (e.g. "Prefab/PopUpManager"); _fill adds its children and components
	public static GameObject prefab(string _path, Action<GameObject> _fill)
	{
		s_inPrefab = true;
		GameObject root = EngineHost.CreateAsset(Path.GetFileName(_path));
		_fill(root);
		s_inPrefab = false;
		EngineHost.RegisterPrefab(_path, root);
		return root;
	}

	public static GameObject node(Transform _parent, string _name, float _x = 0f, float _y = 0f, float _z = 0f)
	{
		GameObject go = s_inPrefab ? EngineHost.CreateAsset(_name) : new GameObject(_name);
		if (_parent != null)
		{
			go.transform.parent = _parent;
		}
		go.transform.localPosition = new Vector3(_x, _y, _z);
		return go;
	}

	// a flat textured quad, _w by _h world units; the texture is a blank placeholder named after the art it stands for
	public static GameObject quad(Transform _parent, string _name, float _x, float _y, float _w, float _h, string _texture = null, float _z = 0f)
	{
		GameObject go = node(_parent, _name, _x, _y, _z);
		go.transform.localScale = new Vector3(_w, _h, 1f);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		if (_texture != null)
		{
			go.renderer.material.mainTexture = Util.getTextureByName(_texture);
		}
		return go;
	}

	// a quad that can be tapped: a collider and the button script, which sends _message to _messagee when released
	public static T button<T>(Transform _parent, string _name, float _x, float _y, float _w, float _h, GameObject _messagee,
		ControllerAction _message, string _texture = null, float _z = 0f) where T : ButtonBasic
	{
		GameObject go = quad(_parent, _name, _x, _y, _w, _h, _texture, _z);
		go.AddComponent<BoxCollider>();
		T script = go.AddComponent<T>();
		script.messagee = _messagee;
		script.message = _message;
		return script;
	}

	public static TextMesh text(Transform _parent, string _name, float _x, float _y, string _text = "")
	{
		GameObject go = node(_parent, _name, _x, _y);
		go.AddComponent<MeshRenderer>();
		TextMesh label = go.AddComponent<TextMesh>();
		label.text = _text;
		return label;
	}

	// Prefab/PopUp/<type>: the pop's script on its root (the prefab's name is the PopType), its pop_bg, then what _fill adds
	public static void pop(PopType _type, Type _script, Action<PopUpBase, Transform> _fill)
	{
		prefab("Prefab/PopUp/" + _type, _root =>
		{
			_root.transform.position = Vector3.zero;
			quad(_root.transform, "pop_bg", 0, 0, 300, 400, "pop_bg");
			_fill((PopUpBase)_root.AddComponent(_script), _root.transform);
		});
	}

	// a button of a pop-up, sending _message to the pop's own script
	public static ButtonBasic popButton(Transform _pop, string _name, float _x, float _y, ControllerAction _message, string _texture)
	{
		return button<ButtonBasic>(_pop, _name, _x, _y, 90, 40, _pop.gameObject, _message, _texture, -1);
	}

	public static ButtonToggle toggle(Transform _pop, string _name, float _x, float _y, ControllerAction _message, string _texture)
	{
		ButtonToggle toggle = button<ButtonToggle>(_pop, _name, _x, _y, 90, 50, _pop.gameObject, _message, null, -1);
		toggle.m_toggleTex1 = _texture + "_on";
		toggle.m_toggleTex2 = _texture + "_off";
		return toggle;
	}

	public static ButtonTab tab(Transform _pop, string _name, float _x, ControllerAction _message, string _texture)
	{
		ButtonTab tab = button<ButtonTab>(_pop, _name, _x, 170, 120, 40, _pop.gameObject, _message, null, -1);
		tab.m_tabOnTex = _texture + "_on";
		tab.m_tabOffTex = _texture + "_off";
		return tab;
	}
}
