using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// analytic manager interface
/// </summary>
public interface IAnalyticManager 
{ 
	/// <summary>
	/// The property is get-only, but the returned Dictionary is still mutable, so callers can add
	/// or change entries.
	/// </summary>
	Dictionary<string, bool> Events
	{
		get; 
	}

	/// <summary>
	/// Initializes SDK side
	/// </summary>
	void Initialization();

	/// <summary>
	/// Insert event in to current journery
	/// </summary>
	void ReportEvent(string key);

	/// <summary>
	/// Insert event in to current journery with data
	/// </summary>
	void ReportEvent(string key, object data);

	/// <summary>
	/// Insert event in to current journery with dictionary
	/// </summary>
	void ReportEvent(string key, Dictionary<string, string> data);
}
