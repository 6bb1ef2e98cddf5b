using System;
using System.ComponentModel;
using System.Resources;

namespace evdaro.Communication.Wpf
{
    /// <summary>
    /// A display name for the PropertyGrid, looked up under its key in the library's strings;
    /// the key itself where there is none.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        static readonly ResourceManager strings = new ResourceManager("evdaro.Communication.Wpf.LocalizedStrings", typeof(LocalizedDisplayNameAttribute).Assembly);

        public LocalizedDisplayNameAttribute(string key) : base(key)
        {
        }

        public override string DisplayName
        {
            get { return strings.GetString(DisplayNameValue) ?? DisplayNameValue; }
        }
    }
}
