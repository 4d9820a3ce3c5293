// Stand-in for the WebAsync helper: runs a WebRequest asynchronously as a coroutine, yielding each frame until the answer comes.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Threading.Tasks;

public class RequestState
{
	public string errorMessage;
}

public class WebAsync
{
	public RequestState requestState;
	public string txt;

	public IEnumerator GetResponse(WebRequest request)
	{
		txt = null;
		requestState = new RequestState();
		requestState.errorMessage = null;

		HttpWebRequest http = request as HttpWebRequest;
		if (http != null && http.Method != "GET" && http.Method != "HEAD" && http.ContentLength < 0)
			http.ContentLength = 0;

		Task<string> task = Fetch(request);
		while (!task.IsCompleted)
			yield return null;

		if (task.Status == TaskStatus.RanToCompletion) {
			txt = task.Result;
		} else {
			Exception error = task.Exception;
			while (error is AggregateException && error.InnerException != null)
				error = error.InnerException;
			requestState.errorMessage = error != null ? error.Message : "Request canceled";
		}
	}

	private static async Task<string> Fetch(WebRequest request)
	{
		try {
			using (WebResponse response = await request.GetResponseAsync())
			using (StreamReader reader = new StreamReader(response.GetResponseStream())) {
				return await reader.ReadToEndAsync();
			}
		} catch (WebException e) {
			if (e.Response != null)
				e.Response.Dispose();
			throw;
		}
	}
}
