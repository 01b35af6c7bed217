// Stand-in for NGUI's EventDelegate (the NGUI UI plug-in is not here): a callback, or a method found by name on a
// target MonoBehaviour (public or not) and called with its parameters, as NGUI's buttons, toggles and tweens run them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>One argument of a named method: a value, an object, or a field or property of that object.</summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		public Type expectedType = typeof(void);
		object mValue;
		bool mHasValue;

		public Parameter() { }
		public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }
		public Parameter(object val) { mValue = val; mHasValue = true; }

		public object value
		{
			get
			{
				if (mHasValue) return mValue;
				if (obj == null) return null;
				if (string.IsNullOrEmpty(this.field)) return obj;
				Type t = obj.GetType();
				FieldInfo f = t.GetField(this.field, Flags);
				if (f != null) return f.GetValue(obj);
				PropertyInfo p = t.GetProperty(this.field, Flags);
				return p != null ? p.GetValue(obj, null) : null;
			}
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	Callback mCallback;
	MethodInfo mMethod;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	/// <summary>The named method's arguments, one slot per parameter of the method.</summary>
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null) Cache();
			return mParameters;
		}
	}

	void Cache()
	{
		mMethod = null;
		if (mTarget != null && !string.IsNullOrEmpty(mMethodName))
			for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
				mMethod = t.GetMethods(Flags | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == mMethodName);
		if (mMethod == null)
		{
			if (mParameters == null) mParameters = new Parameter[0];
			if (mTarget != null) Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
			return;
		}
		ParameterInfo[] info = mMethod.GetParameters();
		if (mParameters == null || mParameters.Length != info.Length)
		{
			mParameters = new Parameter[info.Length];
			for (int i = 0; i < info.Length; i++) mParameters[i] = new Parameter { expectedType = info[i].ParameterType };
		}
	}

	/// <summary>Runs the callback, or calls the named method on its target (skipped once the target is destroyed).</summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		if (mMethod == null) Cache();
		if (mMethod == null) return false;
		object[] args = new object[mParameters.Length];
		for (int i = 0; i < args.Length; i++) args[i] = mParameters[i] != null ? mParameters[i].value : null;
		try { mMethod.Invoke(mTarget, args); }
		catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		return true;
	}

	/// <summary>Runs every delegate of the list in order; a delegate may change the list while it runs.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
			}
			++i;
		}
	}
}
