// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): no cloud here; the push token is made on this machine and no message ever arrives.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        static EventHandler<TokenReceivedEventArgs> tokenReceived;
        static EventHandler<MessageReceivedEventArgs> messageReceived;
        static HashSet<string> topics = new HashSet<string>();

        /// <summary>
        /// As with the real SDK, a handler attached after the token is known receives it at once
        /// (here: synchronously, inside the += call).
        /// </summary>
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                tokenReceived += value;
                value(null, new TokenReceivedEventArgs(GetToken()));
            }
            remove
            {
                tokenReceived -= value;
            }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add { messageReceived += value; }
            remove { messageReceived -= value; }
        }

        public static void Subscribe(string topic)
        {
            topics.Add(topic);
            Debug.Log("FirebaseMessaging.Subscribe: " + topic);
        }

        // The token of this installation: a GUID kept in a file under persistentDataPath.
        static string GetToken()
        {
            string path = Path.Combine(Application.persistentDataPath, "firebase_push_token.txt");
            if (File.Exists(path))
            {
                string saved = File.ReadAllText(path).Trim();
                if (saved.Length > 0)
                {
                    return saved;
                }
            }

            string token = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(path, token);
            return token;
        }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token)
        {
            this.Token = token;
        }

        public string Token { get; private set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage msg)
        {
            this.Message = msg;
        }

        public FirebaseMessage Message { get; private set; }
    }

    public sealed class FirebaseMessage
    {
        public string From { get; internal set; }
    }
}
