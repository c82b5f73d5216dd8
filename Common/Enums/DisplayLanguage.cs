using System.ComponentModel.DataAnnotations;

namespace Common.Enums
{
    /// <summary>
    /// 表示言語を表すenum
    /// </summary>
    public enum DisplayLanguage
    {
        /// <summary>
        /// デフォルト
        /// </summary>
        [Display(Name = "English")]
        OS_Default = 0,

        /// <summary>
        /// 日本語
        /// </summary>
        [Display(Name = "日本語")]
        Japanese = 1,

        /// <summary>
        /// 中国語（簡体字）
        /// </summary>
        [Display(Name = "中文")]
        Chinese = 2,
    }
}
