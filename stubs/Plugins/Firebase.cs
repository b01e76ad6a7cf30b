// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): no push service here. A handler that
// subscribes to TokenReceived gets a generated token once, at the start of the next frame. MessageReceived
// is raised by the host (a test) through FirebaseMessaging.RaiseMessage with the data of a push.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Messaging
{
    public sealed class FirebaseMessage
    {
        public IDictionary<string, string> Data { get; internal set; } = new Dictionary<string, string>();
    }
    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage msg) { Message = msg; }
        public FirebaseMessage Message { get; }
    }
    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token) { Token = token; }
        public string Token { get; }
    }

    public static class FirebaseMessaging
    {
        static EventHandler<MessageReceivedEventArgs> messageHandlers;
        static EventHandler<TokenReceivedEventArgs> tokenHandlers;
        static string token;
        static FirebaseMessaging() { EngineHost.OnReset += () => { messageHandlers = null; tokenHandlers = null; token = null; }; }

        /// <summary>The stand-in's device token (generated once per run, or per EngineHost.Reset).</summary>
        public static string Token => token ?? (token = "standin-" + Guid.NewGuid().ToString("N"));

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                if (value == null) return;
                tokenHandlers += value;
                var t = Token;
                Engine.Later(() => { if (tokenHandlers != null && Array.IndexOf(tokenHandlers.GetInvocationList(), value) >= 0) value(null, new TokenReceivedEventArgs(t)); });
            }
            remove => tokenHandlers -= value;
        }
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add => messageHandlers += value;
            remove => messageHandlers -= value;
        }

        /// <summary>Host/test: delivers a push with this data to the MessageReceived handlers at once.</summary>
        public static void RaiseMessage(IDictionary<string, string> data)
            => messageHandlers?.Invoke(null, new MessageReceivedEventArgs(new FirebaseMessage
            { Data = new Dictionary<string, string>(data) }));
    }
}
