using System.ComponentModel.DataAnnotations;

namespace Common.Enums
{
    /// <summary>
    /// ログ出力種を表すenum
    /// </summary>
    public enum DisplayLogmode
    {
        /// <summary>
        /// ノーマル
        /// </summary>
        [Display(Name = "Normal")]
        Default = 0,

        /// <summary>
        /// 詳細
        /// </summary>
        [Display(Name = "Detail")]
        Detail = 1,

        /// <summary>
        /// プログラム
        /// </summary>
        [Display(Name = "Program")]
        Program = 2,
    }
}
