// Stand-in for the phone's Java side: the activity answers runOnUiThread, toasts print, and its
// static calls answer as a phone without a store would: no sku info, billing answers unpaid.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        protected string className;
        string text;
        static AndroidJavaObject activity;

        public AndroidJavaObject(string className) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity")
            {
                if (activity == null)
                    activity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
                return (T)(object)activity;
            }
            return default(T);
        }

        public void Call(string methodName, params object[] args)
        {
            // Runs the runnable at once on the calling thread; Android posts it to the UI thread
            // to run later.
            if (methodName == "runOnUiThread")
                ((AndroidJavaRunnable)args[0])();
            else if (methodName == "show")
                Engine.Print("toast: " + text);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            if (methodName == "ToastText")
                Engine.Print("toast: " + args[0]);
            else if (methodName == "OnQuit")
                Application.Quit();
            else if (methodName == "pay")
                Engine.Print("billing: " + args[0] + " not paid");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (methodName == "makeText")
                return (T)(object)new AndroidJavaObject("android.widget.Toast") { text = args[1] + "" };
            return default(T);
        }

        /// <summary>
        /// Frees nothing; the real one releases its Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
