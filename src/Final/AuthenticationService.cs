/*
 * Calls the licence web service over SOAP. Each public method packs its arguments in order into an
 * object array, and SoapHttpClientProtocol.Invoke sends it under the action named in the method's
 * attribute. The first element of the reply array is cast to the return type. The event-args
 * classes carry the outcome of asynchronous calls; the two with a Result rethrow a failure or
 * cancellation before handing it out.
 */
namespace Final
{
    using System;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// SOAP proxy of the licence web service. LicenseClient sets Url and AllowAutoRedirect.
    /// </summary>
    [WebServiceBinding(Name = "AuthenticationServiceSoap", Namespace = "http://tempuri.org/")]
    public class AuthenticationService : SoapHttpClientProtocol
    {
        public AuthenticationService()
        {
        }

        /// <summary>
        /// Both byte arrays travel as base64 text in the XML, while the key goes as an ordinary
        /// string element.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/CheckLicenseV2", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(DataType = "base64Binary")]
        public byte[] CheckLicenseV2(string encKey, [XmlElement(DataType = "base64Binary")] byte[] args)
        {
            // Invoke runs synchronously and throws a SoapException when the service returns a
            // fault, so the cast below is skipped then.
            object[] results = this.Invoke("CheckLicenseV2", new object[] { encKey, args });
            return ((byte[])(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/ActivateMachine", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string ActivateMachine(string vendorCode, string moduleName, string machineID, string activationKey)
        {
            object[] results = this.Invoke("ActivateMachine", new object[] { vendorCode, moduleName, machineID, activationKey });
            return ((string)(results[0]));
        }
    }

    public class ActivateMachineCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ActivateMachineCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public string Result
        {
            get
            {
                // RaiseExceptionIfNecessary throws when the call failed or was cancelled, so
                // reading Result of such a call throws instead of returning.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public class CheckLicenseCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// These args carry no result, only the error, cancellation flag and user state of their
        /// base.
        /// </summary>
        internal CheckLicenseCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class CheckLicenseV2CompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal CheckLicenseV2CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public byte[] Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[0]));
            }
        }
    }

    public class RegisterSaleCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal RegisterSaleCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }
}
