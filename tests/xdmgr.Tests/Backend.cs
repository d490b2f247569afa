namespace xdmgr.Tests
{
    /// <summary>
    /// Starts the back end once per test run, in the example's Init order, on fresh databases.
    /// </summary>
    static class Backend
    {
        static bool mStarted = false;

        public static void Start()
        {
            if (mStarted) return;
            mStarted = true;
            TestDb.Open();
            Init.InitCommon();
            Init.InitIdentify();
            Init.InitBase();
            Init.InitSL();
            Init.InitUD();
            Init.InitSL50();
            Init.InitUrineVet();
        }
    }
}
