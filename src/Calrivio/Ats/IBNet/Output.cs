/*
 * Defines four event-argument classes, each carrying the data of one callback: a news bulletin
 * with its id, type, text and origin exchange; the end of scanner data for a request; scanner
 * parameters as an XML string; and fundamental data for a request. Every field is readonly and is
 * set only in the constructor, and each property only reads its field, so an instance cannot
 * change once it is built. Nothing is checked or parsed, so null strings and any int are stored
 * exactly as given.
 */
namespace Calrivio.Ats.IBNet {
    using System;

    [Serializable()]
    public class UpdateNewsBulletinEventArgs : EventArgs {

        #region fields
        private readonly int m_msgId;
        private readonly NewsType m_msgType;
        private readonly string m_message;
        private readonly string m_originExchange;
        #endregion

        #region constructors
        public UpdateNewsBulletinEventArgs(int msgId, NewsType msgType,
            string message, string originExchange) {
            m_msgId = msgId;
            m_originExchange = originExchange;
            m_message = message;
            m_msgType = msgType;
        }
        #endregion

        #region properties
        public int MsgId {
            get { return m_msgId; }
        }

        public NewsType MsgType {
            get { return m_msgType; }
        }

        public string Message {
            get { return m_message; }
        }

        public string OriginExchange {
            get { return m_originExchange; }
        }
        #endregion
    }

    [Serializable()]
    public class ScannerDataEndEventArgs : EventArgs {

        #region fields
        private readonly int m_requestId;
        #endregion

        #region constructors
        public ScannerDataEndEventArgs(int requestId) {
            m_requestId = requestId;
        }
        #endregion

        #region properties
        public int RequestId {
            get { return m_requestId; }
        }
        #endregion
    }

    [Serializable()]
    public class ScannerParametersEventArgs : EventArgs {

        #region fields
        private readonly string m_xml;
        #endregion

        #region constructors
        /// <summary>
        /// The XML is kept as raw text and is neither parsed nor validated here.
        /// </summary>
        public ScannerParametersEventArgs(string xml) {
            m_xml = xml;
        }
        #endregion

        #region properties
        public string Xml {
            get { return m_xml; }
        }
        #endregion
    }

    [Serializable()]
    public class FundamentalDetailsEventArgs : EventArgs {

        #region fields
        private readonly string m_data;
        private readonly int m_requestId;
        #endregion

        #region constructors
        /// <summary>
        /// Takes requestId first and data second, which is the reverse of the field declaration
        /// order, so callers must pass the arguments in this order.
        /// </summary>
        public FundamentalDetailsEventArgs(int requestId, string data) {
            m_requestId = requestId;
            m_data = data;
        }
        #endregion

        #region properties
        public string Data {
            get { return m_data; }
        }

        public int RequestId {
            get { return m_requestId; }
        }
        #endregion
    }
}
