/*
 * Sends one URL-encoded form POST synchronously from a throwaway GameObject and reports the
 * outcome through events. Make creates the object and sets url and postString; callers subscribe
 * to OnComplete and OnError in the same frame, because Start runs before the object's first
 * update, performs the whole request, raises at most one event and then destroys the object, whose
 * OnDestroy drops all subscribers. Start also installs this component's certificate check as the
 * process-wide ServicePointManager callback.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

public class PostRequest : MonoBehaviour {
    public string method;
    internal string postString;
    internal WWW www;
    internal string url;

    public event Action<string> OnComplete;
    public event Action<string> OnError;

    void Start() {
        ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;

        WebRequest request = WebRequest.Create(url);
        request.Method = "POST";
        string postData = postString;
        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(postData);
        request.ContentType = "application/x-www-form-urlencoded";
        request.ContentLength = byteArray.Length;
        // Writing the body and getting the response block the main thread. Both steps are inside
        // the try, so a WebException from connecting or writing is reported through OnError.
        try {
            using (Stream dataStream = request.GetRequestStream()) {
                dataStream.Write(byteArray, 0, byteArray.Length);
            }
            WebResponse response = request.GetResponse();
            // GetResponse throws WebException for error statuses, so this branch sees success
            // codes other than 200, such as 204, and reports them with an empty message.
            if (((HttpWebResponse)response).StatusCode != HttpStatusCode.OK) {
                if (OnError != null) {
                    OnError("");
                }
            }
            else {
                Stream dataStreamresponse = response.GetResponseStream();
                StreamReader reader = new StreamReader(dataStreamresponse);
                string responseFromServer = reader.ReadToEnd();
                reader.Close();
                dataStreamresponse.Close();
                response.Close();
                if (OnComplete != null) {
                    OnComplete(responseFromServer);
                }
            }
        }
        catch (WebException e) {
            // No response object means the request failed before any HTTP reply, reported as an
            // empty string; otherwise the server's error body is logged and passed to OnError.
            if (e.Response == null) {
                if (OnError != null) {
                    OnError("");
                }
            }
            else {
                using (Stream data = e.Response.GetResponseStream())
                using (var reader = new StreamReader(data)) {
                    string text = reader.ReadToEnd();
                    Debug.Log("PostRequest; " + text);
                    if (OnError != null) {
                        OnError(text);
                    }
                }
            }
        }
        // Handlers have already returned here; Unity performs the destruction later in the frame,
        // which then clears both events.
        Destroy(gameObject);
    }

    /// <summary>
    /// Rejects a certificate whose name does not match or that was not sent, and accepts when there
    /// are no policy errors. For other chain errors, each status entry other than
    /// RevocationStatusUnknown rebuilds the chain with online revocation checks over the entire
    /// chain and a one-minute retrieval timeout; any failed rebuild rejects the certificate.
    /// </summary>
    public bool MyRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
        bool isOk = true;
        // If there are errors in the certificate chain, look at each error to determine the cause.
        if (sslPolicyErrors != SslPolicyErrors.None) {
            if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != 0) {
                return false;
            }
            for (int i = 0; i < chain.ChainStatus.Length; i++) {
                if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown) {
                    chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                    chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                    chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                    bool chainIsValid = chain.Build((X509Certificate2)certificate);
                    if (!chainIsValid) {
                        isOk = false;
                    }
                }
            }
        }
        return isOk;
    }
    private void OnDestroy() {
        OnError = null;
        OnComplete = null;
    }

    public static PostRequest Make(string url, string parameters) {
        GameObject go = new GameObject("PostRequest");
        PostRequest post = go.AddComponent<PostRequest>();
        post.url = url;
        post.postString = parameters;

        return post;
    }

}
