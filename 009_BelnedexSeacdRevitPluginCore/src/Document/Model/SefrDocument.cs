using System;
using System.Runtime.Serialization;
using Belnedex.CommonEntity;
using Belnedex.Seacd.Model;
using Belnedex.Seacd.ViewModel;

namespace Belnedex.Seacd.Revit.Document.Model
{
    /// <summary>
    /// .:SeACD for Revit ドキュメント:.
    /// Revit のプロジェクト情報に JSON で保存する SeACD のプロジェクトと、その保存形式の情報を持ちます。
    /// </summary>
    [DataContract]
    public class SefrDocument : EntityBase
    {
        #region 静的プロパティ

        /// <summary>編集中のドキュメント</summary>
        private static SefrDocument current;

        /// <summary>編集中のドキュメント (SeACD のプロジェクトはメイン画面の開いているプロジェクトにする)</summary>
        public static SefrDocument Current
        {
            get { return current; }
            set
            {
                current = value;
                if (MainViewModel.Current != null)
                {
                    MainViewModel.Current.Project = value?.SeacdDocument;
                }
            }
        }

        /// <summary>編集中のドキュメントがあるかどうか</summary>
        public static bool IsCurrent => Current != null && Current.SeacdDocument != null;

        #endregion

        #region プロパティ

        /// <summary>SeACD のプロジェクト</summary>
        [DataMember]
        public Project SeacdDocument { get; set; }

        /// <summary>保存データの情報</summary>
        [DataMember]
        public SefrDocumentInformation Information { get; set; } = new SefrDocumentInformation();

        /// <summary>Revit へ保存したかどうか (保存データには含めない)</summary>
        public bool HasSaved { get; set; }

        #endregion

        #region シリアライズ

        /// <summary>
        /// 保存データに情報が無い場合 (旧形式) でも情報を持たせます。
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (Information == null)
            {
                Information = new SefrDocumentInformation();
            }
        }

        #endregion
    }

    /// <summary>
    /// .:SeACD for Revit 保存データの情報:.
    /// </summary>
    [DataContract]
    public class SefrDocumentInformation
    {
        /// <summary>保存形式のバージョン</summary>
        [DataMember]
        public Version FormatVersion { get; set; } = new Version(0, 0, 0, 0);

        /// <summary>保存したプログラムのバージョン</summary>
        [DataMember]
        public Version ProgramVersion { get; set; }
    }
}
