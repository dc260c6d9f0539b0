/*
 * Provides a WPF command that removes from a Revit document the shared parameters listed in two
 * embedded tables, one for earlier parameter definitions and one for current ones. Execute first
 * fills both lists from the assembly's embedded resources and then opens a Revit transaction.
 * Inside it, the command keeps only the GUIDs that resolve to a shared parameter element with a
 * definition, shows their names, and deletes them. The transaction commits only when the deletion
 * reports success; otherwise the user is told and everything is rolled back.
 */
using Autodesk.Revit.DB;

using Belnedex.Seacd.Revit.Plugin.Core.Logic;

using AlriDex.Common;
using AlriDex.Revit.Logic;
using AlriDex.Revit.Model;
using AlriDex.WPF;

using log4net;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Belnedex.Seacd.Revit.Plugin.Core.Command
{
    /// <summary>
    /// 共通パラメータ削除コマンド
    /// </summary>
    public class DeleteSharedParametersCommand : ICommand
    {
        /// <summary>
        /// ログ
        /// </summary>
        static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        /// <summary>
        /// 現在の共通パラメータの埋め込みファイル名
        /// </summary>
        static readonly String embeddedSharedParameterList = @".Resources.Parameter.SharedParameterList.dat";
        
        /// <summary>
        /// 以前の共通パラメータの埋め込みファイル名
        /// </summary>
        static readonly String embeddedOldSharedParameterList = @".Resources.Parameter.Old_SharedParameterList.dat";

        /// <summary>
        /// 以前の共通パラメータ
        /// </summary>
        IList<IParameter> oldSharedParameterList;

        /// <summary>
        /// 現在の共通パラメータ
        /// </summary>
        IList<IParameter> sharedParameterList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeleteSharedParametersCommand()
        {
            // Both lists start empty and are filled only by LoadParameterList, so
            // GetDeleteSharedParameters finds nothing unless Execute has loaded them first.
            oldSharedParameterList = new List<IParameter>();
            sharedParameterList = new List<IParameter>();
        }

        public event EventHandler CanExecuteChanged
        {
            // Forwarding to CommandManager.RequerySuggested lets WPF re-run CanExecute on its own
            // requery cycle instead of waiting for an explicit change notification.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// コマンドパラメーターで渡されたオブジェクトに対して、コマンドの現在の状態に基づき、このコマンドを実行できるかどうかを決定する。
        /// </summary>
        /// <param name="parameter">コマンドパラメータクラス</param>
        /// <returns>true:実行可能　false:実行不可能</returns>
        public bool CanExecute(Object parameter)
        {
            // Only a Revit Document enables the command, which is what lets Execute treat the
            // parameter as a document without a further type check.
            return (parameter is Autodesk.Revit.DB.Document)
                ? true
                : false;
        }

        /// <summary>
        /// コマンドが呼ばれたときに実行される
        /// </summary>
        /// <param name="parameter">コマンドパラメータクラス</param>
        public void Execute(object parameter)
        {
            logger.Info(LogUtilities.GetStartLog());

            // The as-cast yields null for any other object, so Execute depends on callers
            // honouring CanExecute.
            var revitDocument = parameter as Autodesk.Revit.DB.Document;

            // 共通パラメータのファイル読込
            LoadParameterList();

            // 共通パラメータの削除
            using (var trans = new Transaction(revitDocument, @"共有パラメータを削除"))
            {
                trans.Start();

                // Revitから削除する共通パラメータ定義情報を取得
                var deleteParameters = GetDeleteSharedParameters(revitDocument);

                //メッセージ作成
                var deleteSharedParameterNames = string.Join(@"," + Environment.NewLine, deleteParameters.Select(param => param.Name));
                MessageBoxUtility.MessageBox(
                    StringUtilities.GetMessage(
                        StringUtilities.GetMessage(RevitMessage.共通パラメータ追加_旧パラメータ_削除成功) + Environment.NewLine + Environment.NewLine + deleteSharedParameterNames));

                // Revitから削除する共通パラメータ定義情報を削除
                var deleteResult = SharedParameterUtilities.DeleteSharedParameters(revitDocument, deleteParameters);
                // The Boolean result of the deletion decides the outcome: true keeps every
                // deletion, and false shows a stop message and undoes all of them through
                // rollback.
                if (deleteResult)
                    trans.Commit();
                else
                {
                    MessageBoxUtility.StopMessageBox(
                        StringUtilities.GetMessage(RevitMessage.共通パラメータ_行追加中止));
                    trans.RollBack();
                }
            }

            logger.Info(LogUtilities.GetEndLog());
        }

        /// <summary>
        /// Revitから削除するパラメータ情報を作成
        /// </summary>
        private void LoadParameterList()
        {
            var assembly = Assembly.GetExecutingAssembly();

            //以前の共通パラメータ定義情報の読込
            var embeddedResult = C1XLBookTools.LoadEmbeddedBook(assembly, embeddedOldSharedParameterList);
            // Only the first sheet of the loaded book is read, with column 0 holding the GUID text
            // and column 1 the display name.
            foreach (var row in embeddedResult.FirstOrDefault().Value)
            {
                //共通パラメータはプロジェクトパラメータと同視する　⇒　GUIDでのみ判定される（Keyをguidを合わせるようにしている。これはExportしたことがあるファイルを消そうとした時の対策）
                var key = ConvertUtilities.ToGuid(row[0]);
                var name = row[1];
                var param = new GuidParameter(key, key, name);
                // Rows are appended and the list is never cleared, so running Execute again on the
                // same instance adds the rows a second time; the grouping in
                // GetDeleteSharedParameters collapses those repeats.
                this.oldSharedParameterList.Add(param);
            }

            //現在の共通パラメータ定義情報の読込
            embeddedResult = C1XLBookTools.LoadEmbeddedBook(assembly, embeddedSharedParameterList);
            foreach (var row in embeddedResult.FirstOrDefault().Value)
            {
                //共通パラメータはプロジェクトパラメータと同視する　⇒　GUIDでのみ判定される（Keyをguidを合わせるようにしている。これはExportしたことがあるファイルを消そうとした時の対策）
                var key = ConvertUtilities.ToGuid(row[0]);
                var name = row[1];
                var param = new GuidParameter(key, key, name);
                this.sharedParameterList.Add(param);
            }
        }

        /// <summary>
        /// Revitから削除する共通パラメータ定義情報を取得
        /// </summary>
        /// <param name="revitDocument">Revitドキュメント</param>
        /// <returns>Revitから削除する共通パラメータ定義情報</returns>
        private ICollection<IParameter> GetDeleteSharedParameters(Autodesk.Revit.DB.Document revitDocument)
        {
            var deleteParameters = new List<IParameter>();
            //以前の共通パラメータ定義情報と現在のSeacd共通パラメータ定義情報をキーでグループ化し、Revitに1つでも登録されているものを取得
            foreach (var group in this.oldSharedParameterList.Concat(this.sharedParameterList).GroupBy(param => param.Key))
            {
                // Lookup returns null when the document holds no shared parameter with this GUID,
                // and the null-conditional call then skips the group.
                var parameterElement = Autodesk.Revit.DB.SharedParameterElement.Lookup(revitDocument, group.Key);
                if (parameterElement?.GetDefinition() != null)
                {
                    // Because the old list comes first in the concatenation, a GUID found in both
                    // tables is reported under the name from the old table.
                    var param = group.FirstOrDefault(); //共通パラメータはプロジェクトパラメータと同視する　⇒　GUIDでのみ判定される
                    deleteParameters.Add(param);
                }
            }
            return deleteParameters;
        }
    }
}
