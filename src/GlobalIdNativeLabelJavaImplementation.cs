/*
 * Forwards automation-label requests to static methods of a Java bindings class on Android through
 * AndroidJavaClass. Each public method pairs one method-name constant with one of three NativeCall
 * helpers: no arguments, arguments with no result, or arguments with a typed result. Each helper
 * opens a fresh class handle and disposes it when its using block ends, so no Java reference is
 * kept between calls.
 */
using System;
using UnityEngine;

public class GlobalIdNativeLabelJavaImplementation : MonoBehaviour, GlobalIdNativeLabelImplementationInterface
{
	/// <summary>
	/// Fully qualified Java class name that every helper resolves; it must match the class in the
	/// Android plugin.
	/// </summary>
	const string JAVA_BINDINGS_CLASS = "com.norronor.automationLabelLib.AutomationLabelBindings";
	
	/// <summary>
	/// Java lookup is by method name, so each constant must equal its static Java method's name
	/// exactly.
	/// </summary>
	const string _Init                  = "Init";
	const string _CreateAutomationLabel = "CreateAutomationLabel";
	const string _GetGlobalId           = "GetGlobalId";
	const string _SetConnected          = "SetConnected";
	const string _SetDisconnected       = "SetDisconnected";
	const string _RemoveAutomationLabel = "RemoveAutomationLabel";

	public void Init()
	{
		NativeCall (_Init);
	}

	public void CreateAutomationLabel(int clientId)
	{
		NativeCall(_CreateAutomationLabel, clientId);
	}

	public void RemoveAutomationLabel(int clientId)
	{
		NativeCall(_RemoveAutomationLabel, clientId);
	}
	
	public void SetConnected(int clientId)
	{
		NativeCall(_SetConnected, clientId);
	}
	
	public void SetDisconnected(int clientId)
	{
		NativeCall(_SetDisconnected, clientId);
	}
	
	public string GetGlobalId()
	{
		return NativeCall<string> ( _GetGlobalId );
	}

	#region Helpers caller methods

	/// <summary>
	/// Init binds here because, given only a name, C# prefers this overload over the params form.
	/// </summary>
	void NativeCall(string methodName)
	{
		using(AndroidJavaClass javaClass = new AndroidJavaClass(JAVA_BINDINGS_CLASS))
		{
			javaClass.CallStatic(methodName);
		}
	}
	
	/// <summary>
	/// The params array becomes the Java call's argument list; for example, clientId 7 is sent as a
	/// single int argument.
	/// </summary>
	void NativeCall (string methodName, params System.Object[] args)
	{
		using(AndroidJavaClass javaClass = new AndroidJavaClass(JAVA_BINDINGS_CLASS))
		{
			javaClass.CallStatic(methodName, args);
		}
	}
		
	/// <summary>
	/// CallStatic&lt;ReturnType&gt; converts the Java result; GetGlobalId uses string.
	/// </summary>
	ReturnType NativeCall<ReturnType> (string methodName, params System.Object[] args) 
	{
		using (AndroidJavaClass javaClass = new AndroidJavaClass (JAVA_BINDINGS_CLASS))
		{
			return javaClass.CallStatic <ReturnType> (methodName, args);
		}
	}
	
	#endregion
}
