/*
 * Twelve social providers numbered 0 to 11, with FACEBOOK first.
 */
using UnityEngine;


public enum ISN_SoomlaProvider  {
	FACEBOOK,
	FOURSQUARE,
	GOOGLE,
	LINKEDIN,
	MYSPACE,
	TWITTER,
	YAHOO,
	SALESFORCE,
	YAMMER,
	RUNKEEPER,
	INSTAGRAM,
	FLICKR
}
