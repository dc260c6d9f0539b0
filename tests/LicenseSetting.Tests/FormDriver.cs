using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Belnedex.LicenseSetting;
using Belnedex.LicenseSetting.Utilitys;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LicenseSetting.Tests
{
    /// <summary>
    /// MainForm をボタン操作と同じ経路で動かし、表示されたメッセージボックスに答える
    /// </summary>
    internal sealed class FormDriver : IDisposable
    {
        public const string LicenseKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Belnedex System Planning\SeACD for Revit\1.1\License";
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        private readonly Timer _timer = new Timer { Interval = 50 };
        public readonly List<string> Messages = new List<string>();
        public readonly Queue<DialogResult> Answers = new Queue<DialogResult>();
        public Action<Form> OnDialog;
        public MainForm Form;

        public FormDriver(string licenseType)
        {
            ClearLicense();
            this._timer.Tick += (s, e) => this.Answer();
            this._timer.Start();
            this.Form = new MainForm(LoadConfig(licenseType));
        }

        /// <summary>出荷する設定ファイルのライセンスの種類だけを変えて読み込む</summary>
        public static ConfigEntry LoadConfig(string licenseType)
        {
            string path = Path.Combine(Path.GetTempPath(), "LicenseSetting." + licenseType + ".config");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigEntry.ConfigFileName), path, true);
            using (ConfigFile configFile = new ConfigFile(path)) {
                configFile.SetAttr("LicenseSetting", "Product", "LicenseType", licenseType);
                configFile.Save();
            }
            ConfigEntry configEntry = new ConfigEntry(path);
            Assert.True(configEntry.Load());
            return configEntry;
        }

        private void Answer()
        {
            foreach (Form form in System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OfType<Form>(Application.OpenForms))) {
                FieldInfo text = form.GetType().GetField("msgbox_text", Flags);
                if (text != null) {
                    this.Messages.Add((string)text.GetValue(form));
                    form.DialogResult = this.Answers.Count > 0 ? this.Answers.Dequeue() : DialogResult.OK;
                } else if (form != this.Form && form.Visible && this.OnDialog != null) {
                    Action<Form> onDialog = this.OnDialog;
                    this.OnDialog = null;
                    onDialog(form);
                }
            }
        }

        public T Field<T>(string name) => (T)typeof(MainForm).GetField(name, Flags).GetValue(this.Form);
        public object Call(string name, params object[] args) => System.Linq.Enumerable.First(typeof(MainForm).GetMethods(Flags), m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(this.Form, args);
        public static T Field<T>(object target, string name) => (T)target.GetType().GetField(name, Flags).GetValue(target);

        public int Page => this.Field<int>("_activePageIndex");
        public void Next() => this.Call("nextButton_Click", this.Form, EventArgs.Empty);
        public void Type(string name, string text) => this.Field<TextBox>(name).Text = text;

        /// <summary>ユーザー情報を入力して次へ進む</summary>
        public void EnterUser(string user, string company)
        {
            this.Type("_userNameTextBox", user);
            this.Type("_companyNameTextBox", company);
            this.Next();
        }

        /// <summary>入力したキーを登録する (確認ページの[次へ]と同じ処理。キーの検査の後から始める)</summary>
        public bool Regist()
        {
            var productUIs = this.Field<System.Collections.IList>("_productUIs");
            foreach (object productUI in productUIs) {
                productUI.GetType().GetMethod("KeyTextBoxsToKeys").Invoke(productUI, null);
            }
            return (bool)this.Call("TryServerRegist", productUIs);
        }

        /// <summary>ライセンスのレジストリキーを消す</summary>
        public static void ClearLicense() => Registry.LocalMachine.DeleteSubKeyTree(LicenseKey.Substring(LicenseKey.IndexOf('\\') + 1), false);

        public static object ReadLicense(string valueName) => Registry.GetValue(LicenseKey, valueName, null);

        public void Dispose()
        {
            this._timer.Dispose();
            this.Form.Dispose();
            ClearLicense();
        }
    }
}
