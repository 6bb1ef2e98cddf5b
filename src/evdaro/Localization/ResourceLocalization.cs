using System.Reflection;
using System.Resources;

namespace evdaro.Localization
{
    /// <summary>
    /// The texts of a program's resources under baseName. A key that has no text gives the key.
    /// </summary>
    public class ResourceLocalization
    {
        readonly ResourceManager resources;

        public ResourceLocalization(string baseName) : this(baseName, Assembly.GetEntryAssembly())
        {
        }

        internal ResourceLocalization(string baseName, Assembly assembly)
        {
            resources = new ResourceManager(baseName, assembly);
        }

        public string this[string key, params object[] args]
        {
            get { return GetString(key, args); }
        }

        public string GetString(string key)
        {
            return GetString(key, new object[0]);
        }

        /// <summary>
        /// The text of key with args put into its placeholders ({0}, {1}, ...).
        /// </summary>
        public string GetString(string key, params object[] args)
        {
            string text = null;
            try
            {
                text = resources.GetString(key);
            }
            catch (MissingManifestResourceException)
            {
            }

            if (text == null)
                return key;
            return args.Length == 0 ? text : string.Format(text, args);
        }
    }
}
