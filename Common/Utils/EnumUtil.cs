/*
 * Reads the Name of an enum member's DisplayAttribute by reflection; for example, Japanese gives
 * "日本語".
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Common.Utils
{
    /// <summary>
    /// Enumユーティリティ
    /// </summary>
    public static class EnumUtil
    {
        /// <summary>
        /// Displayで定義された名称を取得する拡張メソッド<br/>
        /// 使い方:Enum.DisplayNameで表示名を取得する
        /// </summary>
        /// <typeparam name="T">取得型</typeparam>
        /// <param name="value">対象Enum</param>
        /// <returns>表示名</returns>
        public static string DisplayName<T>(this T value)
        {
            // An undefined value such as (DisplayLanguage)5 gives the text "5", which matches no
            // member, so memberInfo is null.
            var memberInfo = typeof(T).GetMember(value.ToString()).FirstOrDefault();
            // Returns null when the member or its Display attribute is missing.
            return (memberInfo?.GetCustomAttributes(typeof(DisplayAttribute), false).FirstOrDefault() as DisplayAttribute)?.Name;
        }
    }
}
