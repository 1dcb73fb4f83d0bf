using System;
using System.Globalization;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor
{
    /// <summary>
    /// Defines the <see cref="ErrorCode" />: a detail code within a category, written "CCCC-DDDD" (hexadecimal).
    /// A category itself is the code whose detail is 0.
    /// </summary>
    [Serializable]
    public class ErrorCode
    {
        /// <summary>
        /// Gets the Category
        /// </summary>
        public int Category { get; private set; }

        /// <summary>
        /// Gets the Detail
        /// </summary>
        public int Detail { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorCode"/> class, with no error.
        /// </summary>
        public ErrorCode() : this(0, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorCode"/> class.
        /// </summary>
        /// <param name="category">The category<see cref="int"/></param>
        /// <param name="detail">The detail<see cref="int"/></param>
        public ErrorCode(int category, int detail)
        {
            Category = category;
            Detail = detail;
        }

        /// <summary>
        /// The Parse, reading back <see cref="ToString"/>.
        /// </summary>
        /// <param name="errorCode">The errorCode<see cref="string"/></param>
        /// <returns>The <see cref="ErrorCode"/></returns>
        /// <exception cref="FormatException">errorCode is not "CCCC-DDDD".</exception>
        public static ErrorCode Parse(string errorCode)
        {
            var parts = errorCode.Split('-');
            if (parts.Length != 2)
            {
                throw new FormatException("Invalid error code: " + errorCode);
            }
            return new ErrorCode(int.Parse(parts[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture),
                int.Parse(parts[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The BelongsTo
        /// </summary>
        /// <param name="category">The category<see cref="ErrorCode"/></param>
        /// <returns>true when this code is in the category</returns>
        public bool BelongsTo(ErrorCode category)
        {
            return category.Detail == 0 && Category == category.Category;
        }

        /// <summary>
        /// The ToString
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:X4}-{1:X4}", Category, Detail);
        }
    }
}
