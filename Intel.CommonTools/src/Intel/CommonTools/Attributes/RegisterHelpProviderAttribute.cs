/*
 * Registration attribute for a help provider service. Register adds the service as asynchronously
 * queryable through ProvideServiceAttribute, sets the default value of HelpProviders to the
 * provider type's GUID in braces, and writes a HelpProviders\{GUID} key holding the type name, the
 * resource id as Name and the package GUID. Unregister removes the service registration and that
 * subkey.
 */
using Microsoft.VisualStudio.Shell;
using System;
using System.Globalization;

namespace Intel.CommonTools.Attributes
{
    public class RegisterHelpProviderAttribute : RegistrationAttribute
    {
        #region member variables
        private System.Type providerType;
        private string resourceId;
        private ProvideServiceAttribute psa;
        #endregion

        #region constructors
        /// <summary>
        /// A null service type throws ArgumentException; otherwise the ProvideServiceAttribute
        /// built here is reused by Register and Unregister.
        /// </summary>
        public RegisterHelpProviderAttribute(Type serviceType, string resourceId)
        {
            if (serviceType != null)
            {
                providerType = serviceType;
                this.resourceId = resourceId;
                psa = new ProvideServiceAttribute(serviceType);
                psa.IsAsyncQueryable = true;
            }
            else
            {
                throw new ArgumentException(String.Format("Invalid provider type: ", serviceType));
            }
        }
        #endregion

        #region overridden functions
        public override void Register(RegistrationContext context)
        {
            psa.Register(context);
            context.Log.WriteLine(String.Format("Registering help provider: {0}", providerType.GUID.ToString()));
            context.CreateKey("HelpProviders").SetValue(string.Empty, providerType.GUID.ToString("B"));
            using (Key key = context.CreateKey(ProviderRegKey))
            {
                key.SetValue(string.Empty, providerType.Name);
                key.SetValue("Name", resourceId);
                key.SetValue("Package", context.ComponentType.GUID.ToString("B"));
            }
        }

        public override void Unregister(RegistrationContext context)
        {
            psa.Unregister(context);
            context.RemoveKey(ProviderRegKey);
        }

        private string ProviderRegKey { get { return String.Format(CultureInfo.InvariantCulture, @"HelpProviders\{0}", providerType.GUID.ToString("B")); } }
        #endregion
    }
}
