/*
 * Sends one form-encoded POST and reports the reply through events, then destroys its own
 * GameObject. Make creates the object and sets the URL and the body; callers subscribe to
 * OnComplete or OnError. The request runs synchronously inside Start, so that frame waits for the
 * reply or the failure.
 */
using UnityEngine;
using System.Net;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System;
using System.Text;

public class SteamRequest : MonoBehaviour
{

	internal string postString;

	internal WWW www;

	internal string url;
	public string method;

	public event Action<string> OnComplete;

	public event Action<string> OnError;


	private void Start () {

		// The callback set on ServicePointManager is process-wide and governs certificate checks
		// for every later HttpWebRequest, not just this one.
		ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;

		var request = WebRequest.Create(url) as HttpWebRequest;
		request.Method = "POST";

		string postData = postString;
		byte[] postBytes = Encoding.UTF8.GetBytes( postData );
		request.ContentType = "application/x-www-form-urlencoded";
		request.ContentLength = postBytes.Length;

		try {
			Stream requestStream = request.GetRequestStream();
			requestStream.Write( postBytes, 0, postBytes.Length );
			requestStream.Close();

			// Get the response
			var httpResponse = request.GetResponse() as HttpWebResponse;

			// Error statuses that throw WebException go to the catch block; a non-OK status that
			// does not throw reports an empty string.
			if(httpResponse.StatusCode != HttpStatusCode.OK) {
				if(OnError != null) {
					OnError("");
				}
			} else {

				var httpStream = httpResponse.GetResponseStream();
				var httpReader = new StreamReader(httpStream);
				var result = httpReader.ReadToEnd();
				httpReader.Close();
				httpStream.Close();
				httpResponse.Close();


				if(OnComplete != null) {
					OnComplete(result);
				}
			}
		} catch(WebException e) {
			// With no response, only the exception message is reported; otherwise the server's
			// body is logged and passed on.
			if (e.Response == null) {
				if(OnError != null) {
					OnError(e.Message);
				}
			} else {
				using (Stream stream = e.Response.GetResponseStream()) {
					StreamReader r = new StreamReader( stream );
					string line = r.ReadToEnd();
					Debug.Log("SteamRequest; " + line);

					if(OnError != null) {
						OnError(line);
					}
				}
			}
		}

		GameObject.Destroy(this.gameObject);
	}

	/// <summary>
	/// Rejects a name mismatch or a missing certificate. For other policy errors it rebuilds the
	/// chain with online revocation checks and a one-minute timeout, once for each status other
	/// than RevocationStatusUnknown, and fails if a rebuild fails.
	/// </summary>
	public bool MyRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors ) {
		bool isOk = true;

		if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != SslPolicyErrors.None) {
			return false;
		}

		if (sslPolicyErrors != SslPolicyErrors.None) {
			for (int i=0; i<chain.ChainStatus.Length; i++) {
				if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown) {

					chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
					chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
					chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan (0, 1, 0);
					chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;

					bool chainIsValid = chain.Build ((X509Certificate2)certificate);
					if(!chainIsValid) {
						isOk = false;
					}
				}
			}
		}
		return isOk;
	}

	private void OnDestroy () {
		OnError = null;
		OnComplete = null;
	}

	/// <summary>
	/// Start runs before the new component's first frame, so handlers subscribed in the same frame
	/// as Make receive the result.
	/// </summary>
	public static SteamRequest Make (string url, string parameters) {
		var go = new GameObject("SteamRequest");
		var request = go.AddComponent<SteamRequest>();
		request.url = url;
		request.postString = parameters;
		return request;

	}

}
