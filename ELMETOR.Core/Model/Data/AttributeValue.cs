/*
 * Pairs an attribute description with its text value. The constructor trims the incoming value,
 * but the public Value setter stores later assignments exactly as given, untrimmed.
 */
using System;
using System.Diagnostics;

namespace ELMETOR.Core.Model.Data
{
    [DebuggerDisplay("{AttributeInfo.Name} = {Value}")]
    public class AttributeValue
    {
        #region Member Variables
        private AttributeInfo _AttributeInfo;
        private string _Value;
        #endregion

        #region Construction
        public AttributeValue( AttributeInfo attributeInfo, string value )
        {
            this.AttributeInfo = attributeInfo;
            // Trim runs on the argument directly, so a null value throws NullReferenceException
            // here, and whitespace-only input becomes an empty string.
            this.Value = value.Trim();
        }
        #endregion

        #region Public
        public AttributeInfo AttributeInfo
        {
            get { return _AttributeInfo; }
            private set
            {
                _AttributeInfo = value;
            }
        }

        public string Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
            }
        }
        #endregion
    }
}
