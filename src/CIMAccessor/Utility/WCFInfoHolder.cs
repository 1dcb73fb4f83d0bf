using System.Collections.Generic;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Utility
{
    /// <summary>
    /// Defines the <see cref="WCFInfoHolder" />.
    /// </summary>
    public class WCFInfoHolder
    {
        /// <summary>
        /// Defines the inputWCFHeader_
        /// </summary>
        private IDictionary<string, string> inputWCFHeader_;

        /// <summary>
        /// Defines the outputWCFHeader_
        /// </summary>
        private IDictionary<string, IDictionary<string, string>> outputWCFHeader_;

        /// <summary>
        /// Gets or sets the InputWCFHeader
        /// </summary>
        public IDictionary<string, string> InputWCFHeader
        {
            get
            { return inputWCFHeader_; }
            set
            { inputWCFHeader_ = value; }
        }

        /// <summary>
        /// Gets or sets the OutputWCFHeader
        /// </summary>
        public IDictionary<string, IDictionary<string, string>> OutputWCFHeader
        {
            get
            { return outputWCFHeader_; }
            set
            { outputWCFHeader_ = value; }
        }

        /// <summary>
        /// Defines the WCFHeader_PC_Name
        /// </summary>
        public static readonly string WCFHeader_PC_Name = "PC_Name";

        /// <summary>
        /// Defines the WCFHeader_Request_Id
        /// </summary>
        public static readonly string WCFHeader_Request_Id = "Request_Id";

        /// <summary>
        /// Initializes a new instance of the <see
        /// cref="WCFInfoHolder"/> class.
        /// </summary>
        public WCFInfoHolder()
        {
            // Both dictionaries start empty, so AddHeaderArgs and ReadHeaderToWCFHolder can add
            // without checks. Assigning null through the setters removes that guarantee.
            inputWCFHeader_ = new Dictionary<string, string>();
            outputWCFHeader_ = new Dictionary<string, IDictionary<string, string>>();
        }

        /// <summary>
        /// The AddHeaderArgs
        /// </summary>
        /// <param name="key">The key<see cref="string"/></param>
        /// <param name="value">The value<see cref="string"/></param>
        public void AddHeaderArgs(string key, string value)
        {
            // Dictionary.Add throws on a duplicate or null key. Adding WCFHeader_PC_Name twice to
            // the same holder therefore fails, and a new holder is needed for each set of headers.
            inputWCFHeader_.Add(key, value);
        }
    }
}
