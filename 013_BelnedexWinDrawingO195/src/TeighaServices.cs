using System;
using Teigha.Runtime;

namespace Belnedex.Win.Drawing
{
    /// <summary>
    /// Teigha のサービスの開始と終了
    /// </summary>
    public class TeighaServices : IDisposable
    {
        private Services services;      // Teigha のサービス

        /// <summary>
        /// Teigha のサービスを開始する
        /// </summary>
        public TeighaServices()
        {
            services = new Services();
        }

        /// <summary>
        /// Teigha のサービスを終了する
        /// </summary>
        public void Dispose()
        {
            if (services != null)
            {
                services.Dispose();
                services = null;
            }
        }
    }
}
