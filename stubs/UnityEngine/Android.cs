// Stand-in for Unity's Android bridge: the phone's activity, answering ads, billing and exit (unpaid unless a test says so) on the next frame.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // Only tests set it: ads and purchases then answer as paid.
        public static bool answerPaid;

        public AndroidJavaObject(string className, params object[] args) { }

        // UnityPlayer.currentActivity is the activity; other statics are default.
        public T GetStatic<T>(string fieldName)
        {
            return fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("activity") : default(T);
        }

        // showAd(type, index), buy(code, method), exit(store, method); others (initApp) do nothing.
        public void Call(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "showAd": Answer("IapAndroidAd", "onAdComplete", args[1] + (answerPaid ? ",1" : ",0")); break;
                case "buy": Answer("Unipay", (string)args[1], (answerPaid ? "0," : "1,") + args[0]); break;
                case "exit": Answer((string)args[0], (string)args[1], "false"); break;
            }
        }

        static void Answer(string objectName, string method, string value)
        {
            Host.NextFrame(() =>
            {
                GameObject go = GameObject.Find(objectName);
                if (go != null) go.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
            });
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
