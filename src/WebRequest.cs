/*
 * Gathers a URL, form fields, headers and a callback, then sends an HTTP request with Unity's WWW
 * inside a coroutine. When it finishes, the response text goes to the callback, or the error text
 * if the response is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class WebRequest {
	private WebRequest.stringDelegate mCallback;

	/// <summary>
	/// AddParam and Addheader use Dictionary.Add, so adding the same name twice throws.
	/// </summary>
	private Dictionary<string, string> mParams = new Dictionary<string, string>();
	private Dictionary<string, string> mHeaders = new Dictionary<string, string>();
	private string mUrl = string.Empty;

	public WebRequest() {

	}
	public void SetUrl(string url) {
		mUrl = url;
	}
	public void AddParam(string pName, string pdata) {
		mParams.Add(pName, pdata);
	}

	public void Addheader(string hName, string hData) {
		mHeaders.Add(hName, hData);
	}

	public void SetCallback(WebRequest.stringDelegate callback) {
		mCallback = callback;
	}

	public IEnumerator StartRequest() {
		// Copying into a fresh dictionary keeps the form headers merged below out of mHeaders
		// between runs.
		Dictionary<string, string> postHeader = new Dictionary<string, string>();
		foreach (KeyValuePair<string, string> pair in mHeaders)
		{
			postHeader.Add(pair.Key, pair.Value);
		}

		// With no fields, the null post data makes WWW send a GET with the headers. Otherwise the
		// fields are sent as a form POST with the same headers.
		if (mParams.Count == 0) {
			WWW w = new WWW (mUrl, null, postHeader);
			// The coroutine suspends here until the download completes, so it must be driven by
			// StartCoroutine.
			yield return w;
			if (mCallback != null) {
				mCallback (!string.IsNullOrEmpty (w.text) ? w.text : w.error);
			}
		} else {
			WWWForm form = new WWWForm ();
			foreach(KeyValuePair <string, string> pair in mParams) {
				form.AddField (pair.Key, pair.Value);
			}
			// Form headers overwrite any caller header that has the same key.
			foreach (KeyValuePair<string, string> pair in form.headers) postHeader[pair.Key] = pair.Value;
			WWW w = new WWW (mUrl, form.data, postHeader);
			yield return w;
			if (mCallback != null) {
				mCallback (!string.IsNullOrEmpty (w.text) ? w.text : w.error);
			}
		}
	}


	public IEnumerator StartJsonRequest() { 
		yield return null;
	}


	public delegate void stringDelegate (string result);
}
