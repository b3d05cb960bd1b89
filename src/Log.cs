namespace PELRAVAN
{
    public static class Log
    {
        public static void Debug(object message)
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
