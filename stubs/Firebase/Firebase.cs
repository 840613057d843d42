// Stand-in for Firebase (FirebaseApp dependency check, Firebase.Messaging): dependencies are available; no push token or message arrives.
using System;
using System.Threading.Tasks;
using UnityEngine;
#pragma warning disable CS0067 // events nothing raises: no token or message arrives here

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public static class FirebaseApp
    {
        public static DependencyTask CheckAndFixDependenciesAsync()
        {
            var task = new DependencyTask();
            task.RunSynchronously();
            return task;
        }
    }

    /// <summary>
    /// The completed check. Its ContinueWith runs the continuation on the player loop's thread on a later frame,
    /// never on a worker thread at a random time.
    /// </summary>
    public sealed class DependencyTask : Task<DependencyStatus>
    {
        internal DependencyTask() : base(() => DependencyStatus.Available) { }

        public new Task ContinueWith(Action<Task<DependencyStatus>> continuationAction)
        {
            var done = new TaskCompletionSource<bool>();
            Later.Run(() =>
            {
                try { continuationAction(this); done.SetResult(true); }
                catch (Exception ex) { done.SetException(ex); Debug.LogException(ex); }
            });
            return done.Task;
        }
    }
}

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs { }
}
