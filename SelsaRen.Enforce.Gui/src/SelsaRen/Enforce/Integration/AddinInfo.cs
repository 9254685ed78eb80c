/*
 * Supplies product details for the add-in through one lazily created shared instance; the name and
 * version are read from the executing assembly on every access, and an assembly passed to
 * SetApplicationAssembly is kept in a static field.
 */
using SelsaRen.Common.Misc;
using SelsaRen.Activation;
using System;
using System.Reflection;

namespace SelsaRen.Enforce.Integration
{
    /// <summary>
    /// SelsaRen Enforce addin info. 
    /// Singleton implementation - AddinInfo.Instance. 
    /// Set assembly - SetApplicationAssembly.
    /// </summary>
    public class AddinInfo : IProductInfo
    {
        private static Assembly s_assembly;

        /// <summary>
        /// Singleton instance of AddinInfo
        /// </summary>
        public static AddinInfo Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new AddinInfo();
                    // s_instance is already assigned here, so reading Instance returns it rather
                    // than re-entering this branch.
                    Instance.SetApplicationAssembly(Assembly.GetExecutingAssembly());
                }
                return s_instance;
            }
        }

        public AddinInfo()
        {
            // ActivationManagerWrapper returns this field, which is null after construction.
            m_activationManager = null;
        }

        public ActivationManager ActivationManagerWrapper => m_activationManager;

        ActivationManager m_activationManager;
        static AddinInfo s_instance;

        public override string AdditionalInformation { get; }


        public override string ProductName
        {
            get
            {
                object[] attribs = Assembly.GetExecutingAssembly()
                                           .GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                // Returns an empty string when the assembly has no AssemblyProductAttribute;
                // otherwise only the first attribute's Product is used.
                if (attribs.Length == 0) return "";
                else return ((AssemblyProductAttribute)attribs[0]).Product;
            }
        }

        public bool isAppActivated { get; private set; }

        public override Version Version => Assembly.GetExecutingAssembly().GetName().Version;

        #region Public methods

        public void SetApplicationAssembly(Assembly asm)
        {
            // The field is static, so a later call replaces the assembly for every instance.
            s_assembly = asm;
        }
        #endregion
    }
}
