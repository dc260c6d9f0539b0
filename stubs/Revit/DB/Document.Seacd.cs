// スタブ: Revit API (RevitAPI.dll) の Autodesk.Revit.DB.Document のファミリ ドキュメント・保存・作成と、Autodesk.Revit.Creation.Document の代わり。
using System;
using System.IO;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private Autodesk.Revit.Creation.Document create;

        /// <summary>ファミリ ドキュメントのパラメータ管理。プロジェクト ドキュメントでは null です。</summary>
        public FamilyManager FamilyManager { get; set; }

        public bool IsFamilyDocument => FamilyManager != null;

        public Autodesk.Revit.Creation.Document Create => create ?? (create = new Autodesk.Revit.Creation.Document(this));

        /// <summary>ドキュメントを別名で保存します。ファイルを書く Revit 本体が無いため、保存先をパスとして覚えます。</summary>
        public void SaveAs(string filepath)
        {
            if (string.IsNullOrEmpty(filepath))
            {
                throw new ArgumentException("The path is empty.", nameof(filepath));
            }

            PathName = filepath;
            Title = Path.GetFileName(filepath);
        }

        /// <summary>ドキュメントを閉じます。以後このドキュメントは無効になります。</summary>
        public bool Close(bool saveModified)
        {
            if (IsModifiable)
            {
                throw new InvalidOperationException("The document is being modified.");
            }

            IsValidObject = false;
            return true;
        }
    }

    public partial class Category
    {
        public static Category GetCategory(Document document, BuiltInCategory categoryId)
        {
            return document.Settings.Categories[categoryId];
        }
    }

    public partial class CategorySet
    {
        public bool Contains(Category item) => items.Contains(item);
    }

    public partial class BindingMap
    {
        public Binding this[Definition key] => key != null && items.ContainsKey(key) ? items[key] : null;
    }

    public partial class Transaction
    {
        public TransactionStatus Start(string transactionName) => Start();
    }
}

namespace Autodesk.Revit.Creation
{
    public class Document
    {
        private readonly Autodesk.Revit.DB.Document document;

        public Document(Autodesk.Revit.DB.Document document)
        {
            this.document = document;
        }

        /// <summary>ファミリ インスタンスを配置し、ドキュメントに加えます。</summary>
        public Autodesk.Revit.DB.FamilyInstance NewFamilyInstance(Autodesk.Revit.DB.XYZ location, Autodesk.Revit.DB.FamilySymbol symbol, Autodesk.Revit.DB.Level level, StructuralType structuralType)
        {
            if (!document.IsModifiable)
            {
                throw new InvalidOperationException("The document is not modifiable.");
            }

            if (symbol == null || !symbol.IsActive)
            {
                throw new ArgumentException("The symbol is not active.", nameof(symbol));
            }

            var instance = new Autodesk.Revit.DB.FamilyInstance
            {
                Symbol = symbol,
                Location = new Autodesk.Revit.DB.LocationPoint { Point = location },
                Category = symbol.Category,
                Name = symbol.Name,
            };
            instance.Document = document;
            return instance;
        }
    }
}
