/*
 * Declares callbacks for a web view's page load start, finish and failure, each taking a URL.
 */
using UnityEngine;

namespace Valtatra.WebView
{	
	public interface IWebViewCallback
	{
		void onLoadStart(string url);
		void onLoadFinish(string url);
		void onLoadFail(string url);
	}
}
