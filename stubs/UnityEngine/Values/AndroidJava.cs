// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaClass / AndroidJavaObject): the one Java
// call the scripts make, UnityPlayer.currentActivity.moveTaskToBack(true), sends the app to the
// background as the device does (OnApplicationFocus(false), OnApplicationPause(true)).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Answers only UnityPlayer.currentActivity and Activity.moveTaskToBack; every other field or
    /// method name throws InvalidOperationException here, where Unity would call into Java.
    /// </summary>
    public class AndroidJavaObject
    {
        protected readonly string className;

        internal AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("android.app.Activity");
            throw new InvalidOperationException("No static field " + fieldName + " on " + className);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (className == "android.app.Activity" && methodName == "moveTaskToBack")
            {
                PlayerLoop.Log("Android: moveTaskToBack, the app goes to the background");
                PlayerLoop.SetPaused(true);
                return (T)(object)true;
            }
            throw new InvalidOperationException("No method " + methodName + " on " + className);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
