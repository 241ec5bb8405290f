namespace Dragon.Properties
{
    /// <summary>
    /// The strings of Resources.resx. The constructor is public because App.xaml's
    /// ObjectDataProvider creates an instance; its bindings read the static properties through it.
    /// </summary>
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public Resources()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Dragon.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static string str_AppName
        {
            get { return ResourceManager.GetString("str_AppName"); }
        }

        public static string strDriverErr
        {
            get { return ResourceManager.GetString("strDriverErr"); }
        }

        public static string strAdapterErr
        {
            get { return ResourceManager.GetString("strAdapterErr"); }
        }

        public static string strIsRunning
        {
            get { return ResourceManager.GetString("strIsRunning"); }
        }

        public static string mb_RowStorm_ErrMsg
        {
            get { return ResourceManager.GetString("mb_RowStorm_ErrMsg"); }
        }

        public static string strResetConfirm
        {
            get { return ResourceManager.GetString("strResetConfirm"); }
        }

        public static string strErrDbsEnableFailed
        {
            get { return ResourceManager.GetString("strErrDbsEnableFailed"); }
        }

        public static string strMsgBoxWarning
        {
            get { return ResourceManager.GetString("strMsgBoxWarning"); }
        }

        public static string strEnable
        {
            get { return ResourceManager.GetString("strEnable"); }
        }

        public static string strDisable
        {
            get { return ResourceManager.GetString("strDisable"); }
        }
    }
}
