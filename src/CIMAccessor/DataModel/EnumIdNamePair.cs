/*
 * Wraps an enum value as a serializable pair of its integer value and name, and turns that integer
 * back into enum members. ConvertToEnum and GetSupportedEnums both walk every value of TEnum and
 * keep only the bits of Id that form a defined member, so an Id holding unknown bits still
 * converts. Equality uses Id and Name together, which lets GetSupportedEnums gather results in a
 * HashSet without duplicates. TEnum must be an enum with an int underlying type, because each loop
 * unboxes its values as int.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.DataModel
{
    /// <summary>
    /// enum 用のデータモデルクラスです。
    /// </summary>
    /// <typeparam name="TEnum"></typeparam>
    [DataContract]
    public class EnumIdNamePair<TEnum>
    {
        /// <summary>
        /// 列挙値の数値を返します。
        /// </summary>
        [DataMember]
        public int Id { get; private set; }

        /// <summary>
        /// 列挙値の名前を返します。
        /// </summary>
        [DataMember]
        public string Name { get; private set; }

        /// <summary>
        /// Name comes from ToString, so a flags combination yields a comma-separated name such as
        /// "A, B" rather than a single member name.
        /// </summary>
        public EnumIdNamePair(Enum value) : this(Convert.ToInt32(value), value.ToString())
        {
        }

        public EnumIdNamePair(int id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        public bool EqualName(Enum value)
        {
            // Unlike Equals, this match ignores case, and it compares names only, not Id.
            return this.Name.Equals(value.ToString(), StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// TEnumへ変換して返します。
        /// Id に含まれる value を TEnum に変換して返します。
        /// ビット値に一致しない場合はそのビット値を除外して生成した値を返します。 
        /// </summary>
        public TEnum ConvertToEnum()
        {
            int value = 0;
            foreach (int at in Enum.GetValues(typeof(TEnum)))
            {
                // Example with members 1, 2 and 4 and Id 13: the masks give 1, 0 and 4; 1 and 4
                // are defined, so value becomes 5, bit 8 is dropped and the method returns 5.
                int key = this.Id & at;
                if (Enum.IsDefined(typeof(TEnum), key))
                {
                    // enum に定義された場合は加算して有効な値として扱う
                    value |= key;
                }
            }

            // Id と enum の論理積にて存在しない値を除外する
            return (TEnum)Enum.ToObject(typeof(TEnum), (this.Id & value));
        }

        /// <summary>
        /// Id値に対して、1ビットごとにenum型で解釈して、同じ値のenum値をKey Nameとしたペアを返します。
        /// この際enum型に定義されていない場合は除外されます。
        /// </summary>
        /// <param name="ignoreZero">0の時に無視する場合はTrue</param>
        /// <returns></returns>
        public HashSet<EnumIdNamePair<TEnum>> GetSupportedEnums(bool ignoreZero = true)
        {
            HashSet<EnumIdNamePair<TEnum>> enumIdNamePairs = new HashSet<EnumIdNamePair<TEnum>>();

            foreach (int serverSupportedEnumBit in Enum.GetValues(typeof(TEnum))) // enums default values
            {
                // A member that is itself a combination, say 3 = 1|2, is also matched when Id
                // holds both bits, so one Id can yield both single and combined members.
                int bitValue = Id & serverSupportedEnumBit; // And Operator, ex) serverSupported 7,  serverSupportedEnumBit 2 → bitValue 2
                if (ignoreZero && bitValue == 0)
                {
                    continue;
                }

                if (Enum.IsDefined(typeof(TEnum), bitValue)) // enumに定義されている場合はサポートしているものなので追加
                {
                    // 同じ数値となるenum値を探して、一致するものを追加
                    var supportedEnum = (TEnum)Enum.ToObject(typeof(TEnum), bitValue);
                    enumIdNamePairs.Add(new EnumIdNamePair<TEnum>(supportedEnum as Enum));
                }
            }

            return enumIdNamePairs;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            EnumIdNamePair<TEnum> pair = obj as EnumIdNamePair<TEnum>;
            if (pair == null)
            {
                return false;
            }

            return Id.Equals(pair.Id) && Name.Equals(pair.Name);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode() ^ Name.GetHashCode();
        }
    }
}
