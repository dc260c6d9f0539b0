/*
 * Uploads a support zip as a multipart/form-data POST. The AppInformation overload chooses the
 * endpoint, the proxy order and the form fields. The string overload builds the body, sends it,
 * and turns a transport error or a JSON error reply into a returned Exception; null means success.
 * Request creation and File.ReadAllBytes run outside the try, so a missing attachment file throws
 * to the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;

using SupportInfo;

namespace SupportInfoDesktop
{
	/// <summary>
	/// web通信処理クラス。
	/// </summary>
	internal static class WebTools
	{
		/// <summary>通常の異常報告用ファイル群</summary>
		private const string AppAttachedFileNamePrefix = "app_";
		/// <summary>サーバーが受信する異常報告用ファイル群</summary>
		private const string ErrorAttachedFileNamePrefix = "error_";

		/// <summary>送信日時</summary>
		private const string SendDtName = "send_dt";
		/// <summary>対象アプリ名称</summary>
		private const string AppNameName = "app_name";
		/// <summary>対象アプリバージョン</summary>
		private const string AppVerName = "app_ver";
		/// <summary>対象アプリプロダクトキー</summary>
		private const string ProductKeyName = "product_key";
		/// <summary>対象アプリインストールコード</summary>
		private const string InstallCodeName = "install_code";
		/// <summary>対象アプリ異常報告メッセージ</summary>
		private const string ErrorTypeName = "error_type";
		/// <summary>送付ファイル名の指定</summary>
		private const string TmpFileName = "tmpfile";


		/// <summary>
		/// web送信処理
		/// </summary>
		/// <param name="appInfo">対象アプリ情報(null=通常処理）</param>
		/// <param name="attachedFilePath">添付ファイルパス</param>
		public static Exception PostRequest(AppInformation appInfo, string attachedFilePath)
		{
			string urlPath = "https://support-server.example/support/api/app_send.cgi";
			string attachedFileNamePrefix = AppAttachedFileNamePrefix;

			// 指定プロキシで送信し、失敗時はシステムのプロキシで再送する
			IWebProxy proxy0 = null;
			IWebProxy proxy1 = WebRequest.GetSystemWebProxy();
			// Without appInfo, or with IsProxyUse false, the first attempt uses a null proxy,
			// which HttpWebRequest treats as a direct connection, and the retry uses the system
			// proxy. With a user proxy, that proxy is tried first and the system proxy second. If
			// IsProxyUse is set but ToUserWebProxy returns null, only the system proxy is tried.
			if (appInfo != null)
			{
				if (appInfo.IsProxyUse == true)
				{
					proxy0 = appInfo.ToUserWebProxy();
					if (proxy0 == null)
					{
						proxy0 = proxy1;
						proxy1 = null;
					}
				}
			}

			// 識別すべき情報を送る
			DateTime now = DateTime.Now;
			var infoValues = new List<KeyValuePair<string, string>>();
			infoValues.Add(new KeyValuePair<string, string>(SendDtName, now.ToString("yyyy/MM/dd HH:mm:ss")));

			// With a null appInfo these values are null and are sent as empty form fields.
			infoValues.Add(new KeyValuePair<string, string>(AppNameName, appInfo?.Name));
			infoValues.Add(new KeyValuePair<string, string>(AppVerName, appInfo?.Version?.ToString()));
			infoValues.Add(new KeyValuePair<string, string>(ProductKeyName, appInfo?.ProductKey));
			infoValues.Add(new KeyValuePair<string, string>(InstallCodeName, appInfo?.InstallCode));

			// 異常情報がある時はこの列情報オーバーライド。
			if (!string.IsNullOrEmpty(appInfo?.ExceptionInfo.TypeName))
			{
				infoValues.Add(new KeyValuePair<string, string>(ErrorTypeName, appInfo?.ExceptionInfo.Message));
				// A non-empty exception type name switches to the error endpoint and the error_
				// prefix, and adds the exception message as error_type.
				urlPath = "https://support-server.example/support/api/error_send.cgi";
				attachedFileNamePrefix = ErrorAttachedFileNamePrefix;
			}

			// 送り先はAppシステムで一意にする。*.zip固定。
			string attachedFileName = attachedFileNamePrefix + now.ToString("yyMMdd_HHmmss") + ".zip";

			// The file name sent is the prefix, the local send time as yyMMdd_HHmmss, and ".zip".
			// At most one retry happens, only when the first attempt returned an exception and a
			// second proxy remains; the retry's result replaces the first.
			Exception ex = PostRequest(urlPath, proxy0, infoValues, attachedFilePath, attachedFileName);
			if (ex != null && proxy1 != null)
				ex = PostRequest(urlPath, proxy1, infoValues, attachedFilePath, attachedFileName);

			return ex;
		}

		/// <summary>
		/// web送信処理
		/// </summary>
		/// <param name="url">送信先URL情報</param>
		/// <param name="proxy">使用プロキシ情報</param>
		/// <param name="infoValues">付属情報（キーは要素名）</param>
		/// <param name="attachedFilePath">添付フィアルパス</param>
		/// <param name="attachedFileName">添付ファイル名</param>
		/// <example>
		/// WebTools.PostRequest("https://support-server.example/support/api/app_send.cgi", proxy, values, Path.Combine(Services.TempPath, "SupportInfoControlCenter.zip"), "SupportInfoControlCenter.zip");
		/// </example>
		public static Exception PostRequest(string url, IWebProxy proxy,
			IEnumerable<KeyValuePair<string, string>> infoValues,
			string attachedFilePath, string attachedFileName)
		{
			Exception retexe = null;

			// 添付ファイルを送信しレスポンスを取得する
			System.Text.Encoding encode = System.Text.Encoding.UTF8;
			string data = "";
			foreach (var value in infoValues)
			{
				// Each part begins with "--" plus the boundary from the Content-Type header, so
				// these lines carry two more dashes than the boundary value. Each field is written
				// as its name, a blank line and its value.
				data += "------------1a2b3c4d5e6f7g----------\r\n";
				data += "Content-Disposition: form-data; name=\"" + value.Key + "\"\r\n";
				data += "\r\n";
				data += value.Value + "\r\n";
			}
			// 添付ファイルの送信
			data += "------------1a2b3c4d5e6f7g----------\r\n";
			data += "Content-Disposition: form-data; name=\"" + TmpFileName + "\"; filename=\"" + attachedFileName + "\"\r\n";
			data += "Content-Type: application/octet-stream\r\n";
			data += "\r\n";
			// Text parts are UTF-8 encoded. ContentLength below is the sum of the header, file and
			// footer byte counts and must match exactly the bytes written to the request stream.
			byte[] postHeaderBytes = encode.GetBytes(data);
			byte[] attachedFileBytes = File.ReadAllBytes(attachedFilePath);
			string formftr = "\r\n------------1a2b3c4d5e6f7g----------\r\n";
			byte[] postFooterBytes = encode.GetBytes(formftr);

			HttpWebRequest HttpRequest = (HttpWebRequest)WebRequest.Create(url);
			HttpRequest.Method = "POST";
			HttpRequest.ContentType = "multipart/form-data; boundary=----------1a2b3c4d5e6f7g----------";
			HttpRequest.ContentLength = postHeaderBytes.Length + attachedFileBytes.Length + postFooterBytes.Length;
			// Timeout is 10,000 ms.
			HttpRequest.Timeout = 10000;
			HttpRequest.Proxy = proxy;
			HttpRequest.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.NoCacheNoStore);

			// 多重送信を無効化
			int DefaultConnectLimit = ServicePointManager.DefaultConnectionLimit;
			// DefaultConnectionLimit and ServerCertificateValidationCallback are process-wide
			// ServicePointManager settings. The limit is saved here and restored after the send,
			// while the callback stays installed.
			ServicePointManager.DefaultConnectionLimit = 1;
			// サーバー証明書を検証
			ServicePointManager.ServerCertificateValidationCallback = OnRemoteCertificateValidationCallback;

			string strResponse = null;
			try
			{
				// 送信する為のストリーム作成。
				Stream RequestStream = HttpRequest.GetRequestStream();
				RequestStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
				RequestStream.Write(attachedFileBytes, 0, attachedFileBytes.Length);
				RequestStream.Write(postFooterBytes, 0, postFooterBytes.Length);
				RequestStream.Close();

				// 自装置器からの返答取得処理。
				Stream ResponseStream = HttpRequest.GetResponse().GetResponseStream();
				StreamReader ResponseReader = new StreamReader(ResponseStream, System.Text.Encoding.UTF8);
				strResponse = ResponseReader.ReadToEnd();
				ResponseReader.Close();
				ResponseStream.Close();
			}
			catch (Exception ex)
			{
				retexe = ex;
			}

			// 多重送信を有効化
			ServicePointManager.DefaultConnectionLimit = DefaultConnectLimit;

			// リソースの開放
			if (HttpRequest != null)
			{
				// Runs after the reply has been read or the send has failed, so the request is
				// closed in both cases.
				HttpRequest.Abort();
				HttpRequest = null;
			}

			// 通信でエラーが無ければ返答結果を確認する
			if (retexe == null)
			{
				// 返答文字列から JSON 情報取得
				RequestResult res1 = null;
				try
				{
					// A reply that does not parse as RequestResult leaves res1 null and becomes an
					// exception carrying the raw reply. A parsed reply with result other than 0
					// becomes "[error_code] text", and result 0 leaves success.
					res1 = SupportInfo.Tools.IOTools.JsonToObj<RequestResult>(strResponse);
				}
				catch
				{
				}
				if (strResponse != null && res1 == null)
					retexe = new Exception("[戻り値] " + strResponse);
				else if (res1 != null && res1.result != 0)
					retexe = new Exception("[" + res1.error_code.ToString() + "] " + res1.text);
			}

			return retexe;
		}

		/// <summary>
		/// サーバー証明書の検証
		/// </summary>
		/// <returns>証明書にエラーが無ければTrue</returns>
		private static bool OnRemoteCertificateValidationCallback(object sender,
			System.Security.Cryptography.X509Certificates.X509Certificate certificate,
			System.Security.Cryptography.X509Certificates.X509Chain chain,
			System.Net.Security.SslPolicyErrors sslPolicyErrors)
		{
			// Accepts the server certificate only when there are no SSL policy errors.
			return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
		}


		/// <summary>
		/// 送信結果データ構造
		/// </summary>
		[System.Runtime.Serialization.DataContract]
		private class RequestResult
		{
			/// <summary>
			/// 送信結果情報
			/// </summary>
			[System.Runtime.Serialization.DataMember]
			public string text { get; set; }

			/// <summary>
			/// 送信結果情報
			/// </summary>
			[System.Runtime.Serialization.DataMember]
			public string error_code { get; set; }

			/// <summary>
			/// 送信結果判定
			/// </summary>
			[System.Runtime.Serialization.DataMember]
			public int result { get; set; }
		}

	}
}
