// 代替 (stand-in): ライセンス認証サーバーのクライアントライブラリ Belnedex.NetworkLicense。
// 認証サーバーは用意できないため、このクライアントへの要求はすべて拒否される
// (どのプロダクトキーも有効とならず、登録・体験版発行・登録解除はすべて失敗し、原因を返す)。
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Belnedex.NetworkLicense
{
    /// <summary>
    /// ライセンス認証サーバーとの通信を行うクラス
    /// </summary>
    public class ProductManage
    {
        /// <summary>
        /// 要求が失敗した原因の種類
        /// </summary>
        public enum JustCauseTypes
        {
            None = 0,
            ConnectOrReadTimeout,
            NotEqualUsersum,
            CheckMAC,
            UseLocation,
            LimitUserNumber,
            NoRequestFile,
            Missing,
            ConstructionError,
            ServerConnectionDisorder,
            LicenseMismatching,
            ExpireOfLicenseContract,
            // AcLoad for Revit の版の名前
            NULL,
            ERR_FAILURE,
            ERR_SERVER_CONNECTION_DISORDER,
            ERR_SUBSCRIPTION_LIMIT,
            ERR_USB_DETECTION_FAILURE,
            // AcLoad デスクトップの版の名前
            未知または未定義の原因,
            ネットワーク接続障害_アクティベート不可,
            ネットワーク接続障害_リリース不可,
            ライセンス一致チェック_ダミー,
            契約失効,
        }

        public bool IsRegistory { get; private set; }
        public bool IsActivate { get; private set; }
        public int DaysLeftOfContract { get; private set; }
        public int UserNumber { get; private set; }
        public JustCauseTypes JustCauseType { get; private set; }
        public string JustCause { get; private set; } = "";
        public string MacAddress { get; set; } = "";
        public string MailAddress { get; set; } = "";
        public string TrialProductkey { get; private set; } = "";

        /// <summary>
        /// プロダクトキーが有効かどうか (認証サーバーが受け付けるキーはない)
        /// </summary>
        public static bool IsProductKeyValid(string productKey)
        {
            return false;
        }

        /// <summary>
        /// 原因の種類に対するメッセージ
        /// </summary>
        public static string GetErrorMessage(JustCauseTypes justCauseType)
        {
            switch (justCauseType) {
                case JustCauseTypes.None:
                    return "";
                case JustCauseTypes.ConnectOrReadTimeout:
                case JustCauseTypes.ServerConnectionDisorder:
                    return "ライセンス認証サーバーに接続できません。";
                case JustCauseTypes.NotEqualUsersum:
                    return "ユーザー数が一致しません。";
                case JustCauseTypes.CheckMAC:
                    return "このコンピュータは登録されたコンピュータと一致しません。";
                case JustCauseTypes.UseLocation:
                    return "使用場所が許可されていません。";
                case JustCauseTypes.LimitUserNumber:
                    return "ユーザー数の上限に達しています。";
                case JustCauseTypes.NoRequestFile:
                    return "登録情報がありません。";
                case JustCauseTypes.ExpireOfLicenseContract:
                    return "ライセンスの契約期間が終了しています。";
                default:
                    return "ライセンス認証サーバーが要求を受け付けませんでした。";
            }
        }

        /// <summary>
        /// プロダクトキーのユーザー数 (有効なキーがないため 0)
        /// </summary>
        public static int GetUserNumber(string productKey)
        {
            return 0;
        }

        /// <summary>
        /// このコンピュータのMACアドレス
        /// </summary>
        public static string GetMacAddress()
        {
            PhysicalAddress address = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetPhysicalAddress())
                .FirstOrDefault(a => a.GetAddressBytes().Length > 0);
            return address == null ? "" : address.ToString();
        }

        /// <summary>
        /// 登録 (サーバーは拒否する)
        /// </summary>
        public void TryRegistration(ProductManageArgs args, int retryCount, int waitSeconds)
        {
            this.Refuse(args);
        }

        /// <summary>
        /// 登録解除 (サーバーは拒否する)
        /// </summary>
        public void Unregister(ProductManageArgs args)
        {
            this.Refuse(args);
        }

        /// <summary>
        /// 体験版プロダクトキーの発行 (サーバーは拒否する)
        /// </summary>
        public void GetTrialProdctkey(ProductManageArgs args, int retryCount, int waitSeconds)
        {
            this.TrialProductkey = "";
            this.Refuse(args);
        }

        /// <summary>
        /// アクティベート (サーバーは拒否する)
        /// </summary>
        public void TryActivate(ProductManageArgs args, int activatePoint)
        {
            this.Refuse(args);
        }

        /// <summary>
        /// ライセンスの解放 (サーバーは拒否する)
        /// </summary>
        public void Release(ProductManageArgs args)
        {
            this.Refuse(args);
        }

        /// <summary>
        /// ライセンスの状態の取得 (サーバーは拒否する)
        /// </summary>
        public void GetStatus(ProductManageArgs args, int retryCount)
        {
            this.Refuse(args);
        }

        /// <summary>
        /// 要求の拒否
        /// </summary>
        private void Refuse(ProductManageArgs args)
        {
            this.IsRegistory = false;
            this.IsActivate = false;
            this.DaysLeftOfContract = 0;
            this.JustCauseType = JustCauseTypes.LicenseMismatching;
            this.JustCause = GetErrorMessage(this.JustCauseType) + " (" + args.ServerDir + ")";
        }
    }
}
