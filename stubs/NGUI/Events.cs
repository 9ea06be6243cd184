// Stand-in for NGUI's input side: EventDelegate (a target MonoBehaviour and a method name, invoked by reflection),
// UIEventTrigger (runs its lists when the object receives OnClick / OnPress), UICamera (statics), UIAnchor (sides).
// A click reaches a button as NGUI's UICamera does it: the message "OnClick" sent to the button's GameObject.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

	public EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; } }

	public void Set(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	// Calls target.methodName(); false when there is no live target or no such method.
	public virtual bool Execute() { return Invoke(); }

	// Calls target.methodName with these arguments (missing ones get their type's default), looking in the
	// target's type and its bases, any access, the overload with as many parameters as arguments first.
	protected bool Invoke(params object[] args)
	{
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		MethodInfo method = null;
		for (Type t = mTarget.GetType(); t != null && method == null; t = t.BaseType)
		{
			MethodInfo[] found = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.Where(m => m.Name == mMethodName && !m.IsGenericMethodDefinition).ToArray();
			method = found.FirstOrDefault(m => m.GetParameters().Length == args.Length) ?? found.FirstOrDefault();
		}
		if (method == null)
		{
			Debug.Log("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName);
			return false;
		}
		ParameterInfo[] ps = method.GetParameters();
		object[] values = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
			values[i] = i < args.Length ? args[i] : (ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null);
		method.Invoke(mTarget, values);
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
			if (del != null) del.Execute();
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();

	void OnClick()
	{
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}

	void OnPress(bool pressed)
	{
		// A release runs nothing here and there is no onRelease list, unlike NGUI's trigger, which
		// runs onRelease on release.
		if (!pressed) return;
		current = this;
		EventDelegate.Execute(onPress);
		current = null;
	}
}

public class UICamera : MonoBehaviour
{
	// Id of the touch being handled (-1 is the left mouse button, 0+ fingers, -100 when none).
	public static int currentTouchID = -100;
	// Receives the events that hit no widget.
	public static GameObject fallThrough;

	// Sends an event (OnClick, OnPress...) to an active object, as the UI camera does for a touch.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Side side = Side.Center;
}
