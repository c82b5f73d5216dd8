/*
 * Turns an XML string into a T with XmlSerializer, reading through a StringReader that is disposed
 * afterward.
 */
using System.IO;
using System.Xml.Serialization;

namespace Common.Utils
{
    /// <summary>
    /// XMLユーティリティ
    /// </summary>
    public static class XmlUtil
    {
        /// <summary>
        /// XMLデータをクラスにdeserialize化して返す関数
        /// </summary>
        /// <param name="xmlString">XMLデータ</param>
        /// <returns>クラスインスタンス</returns>
        public static T Deserialize<T>(string xmlString)
        {
            T instance = default(T);
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            //SerializeされたXMLをクラスにDeserializeする
            using (StringReader stringReader = new StringReader(xmlString))
            {
                // Malformed XML makes Deserialize throw InvalidOperationException, which reaches
                // the caller.
                object tmp = serializer.Deserialize(stringReader);
                // A result that is not a T leaves instance at its default instead of throwing.
                if (tmp is T)
                {
                    instance = (T)tmp;
                }
            }

            return instance;
        }
    }
}
