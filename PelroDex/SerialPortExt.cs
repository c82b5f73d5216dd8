/*
 * Wraps a serial port so writes are skipped while a private flag is off and a failed write closes
 * the port; Open and Close set the flag and raise connect and disconnect events. The methods hide
 * the base members, so they run only when called through a SerialPortExt reference.
 */
using System;
using System.IO.Ports;
using System.Management;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace PelroDex
{
    /// <summary>
    /// SerialPort拡張クラス
    /// </summary>
    class SerialPortExt : SerialPort
    {

        #region Fields

        /// <summary>
        /// Starts false, so Write does nothing until Open succeeds.
        /// </summary>
        private bool isEnable;

        #endregion Fields

        #region Events

        // イベント公開：シリアルポート接続時
        public event EventHandler ConnectEvent;
        // イベント公開：シリアルポート切断時
        public event EventHandler DisconnectEvent;

        #endregion Events

        #region Originalメソッド

        /// <summary>
        /// シリアルポートのオープン処理
        /// </summary>
        public new void Open()
        {
            // If this throws, the flag stays off and no connect event fires.
            base.Open();

            //有効化フラグON
            isEnable = true;

            // 接続イベント実行
            ConnectEvent(this, null);

            //タイムアウト値を変える場合は、オープン後の値設定が必要みたい。

            //デフォルトは500
            WriteTimeout = 500;
        }

        /// <summary>
        /// シリアルポートのクローズ処理
        /// </summary>
        public new async void Close()
        {
            //無効化フラグOFF
            isEnable = false;

            // 切断イベント実行
            DisconnectEvent(this, null);

            // The flag was cleared first, so any Write during shutdown returns at once.
            try
            {
                if (IsOpen)
                {
                    // バッファクリア
                    DiscardInBuffer();
                    // Being async void, the method returns to its caller once the close is handed
                    // to the task, and the caller cannot await it.
                    DiscardOutBuffer();

                    // 無限スリープを回避するためにタスク化
                    await Task.Run(() =>
                    {
                        // 再度、Isopenチェック
                        if (IsOpen) base.Close();
                    });
                }
            }
            // 稀にシリアルポート切断後にハンドルエラーがあがるのでIOExceptionのみCatch
            catch (System.IO.IOException) { ; }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// シリアルポートへの書込み処理
        /// </summary>
        /// <param name="buffer">書込みデータ</param>
        /// <param name="offset">オフセット値</param>
        /// <param name="length">書込み文字列の長さ</param>
        public new void Write(byte[] buffer, int offset, int length)
        {
            //シリアルポート無効化中は処理を抜ける
            if (!isEnable)
            {
                return;
            }

            try
            {
                // Any exception leads to Close, which clears the flag, so later writes are dropped
                // until Open runs again.
                base.Write(buffer, offset, length);
            }
            catch
            {
                //シリアルポートが開いていない場合は切断処理を試す
                Close();
            }
        }
        #endregion Originalメソッド

    }
}
