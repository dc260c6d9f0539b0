using System;
using System.Threading;
using AlriDex.Common;

namespace Belnedex.Brarerex.AcLoad.Revit.Plugin.Core.Logic
{
    /// <summary>
    /// 設定ファイルの読み書きを、同じ名前の Mutex でプロセス間排他するためのユーティリティ
    /// </summary>
    public static class MutexTools
    {
        #region メソッド

        /// <summary>
        /// 指定した名前の Mutex を取得してロックする。
        /// </summary>
        /// <param name="mutexName">Mutex 名</param>
        /// <param name="timeoutMilliSec">ロック待ちのタイムアウト(ミリ秒)</param>
        /// <returns>ロックした Mutex。タイムアウトした場合は null</returns>
        public static Mutex Lock(string mutexName, int timeoutMilliSec)
        {
            var mutex = new Mutex(false, mutexName);
            try
            {
                if (mutex.WaitOne(timeoutMilliSec))
                {
                    return mutex;
                }
            }
            catch (AbandonedMutexException)
            {
                // 前の所有者が解放せずに終了した場合も、所有権はこのスレッドに移っている
                return mutex;
            }
            catch (Exception ex)
            {
                ExceptionUtility.DebugException(ex);
            }

            mutex.Dispose();
            return null;
        }

        /// <summary>
        /// Lock で取得した Mutex を解放する。
        /// </summary>
        /// <param name="mutex">Lock で取得した Mutex</param>
        public static void Unlock(Mutex mutex)
        {
            if (mutex == null)
            {
                return;
            }

            mutex.ReleaseMutex();
            mutex.Dispose();
        }

        #endregion
    }
}
