// Stand-in for the pendant framework's plug-in contract (Taf): what the control panel reads
// from a page's class and calls on it. Not the real framework.
using System;

namespace DRAVEVIO.Robotics.Taf.Base
{
    public enum TacContainerType
    {
        TpsCpApplication
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TacAttribute : Attribute
    {
        public TacAttribute(TacContainerType containerType)
        {
        }
    }

    /// <summary>How the control panel lists a page: text keys, assembly, class and image.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TacControlPanelInfoAttribute : Attribute
    {
        public TacControlPanelInfoAttribute(string textKey, string commentKey, string assemblyName, string className)
        {
        }

        public string ImagePath { get; set; }
    }

    /// <summary>Called by the control panel when it loads (Install) and unloads (Uninstall) a page.</summary>
    public interface ITacSetup
    {
        bool Install(object tafSite, object initData);
        void Uninstall();
    }
}

namespace DRAVEVIO.Robotics.WinCore.TPAppFwk.Base
{
    /// <summary>The site the framework hands a page on Install.</summary>
    public interface ITafSite
    {
    }
}
