// スタブ: BRAREREX AcLoad デスクトップ版 (Belnedex.Brarerex.AcLoad.Presentation) の PresentationUtility (画面まわりの共通処理) の代わり。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AlriDex.Common;
using Belnedex.Brarerex.AcLoad.Common;
using Belnedex.Brarerex.AcLoad.Presentation.Content;
using Belnedex.Brarerex.AcLoad6.Model;
using Belnedex.CommonEntity;

namespace Belnedex.Brarerex.AcLoad.Presentation
{
    /// <summary>画面まわりの共通処理</summary>
    public static partial class PresentationUtility
    {
        /// <summary>実行中のアプリケーション</summary>
        public static Application App { get; set; }

        #region ウィンドウの位置と大きさ

        /// <summary>ウィンドウの位置と大きさ</summary>
        [DataContract]
        private class AppearanceInfo
        {
            [DataMember] public double Left { get; set; }
            [DataMember] public double Top { get; set; }
            [DataMember] public double Width { get; set; }
            [DataMember] public double Height { get; set; }
            [DataMember] public WindowState WindowState { get; set; }
        }

        private static string GetAppearanceFilePath(Window window, string instanceId)
        {
            return Path.Combine(Constant.AppUserDataPath, "Appearance_" + window.GetType().Name + instanceId + ".json");
        }

        /// <summary>保存したウィンドウの位置と大きさを戻します。</summary>
        public static void RestoreFromAppearanceInfo(Window window, string instanceId = "")
        {
            if (window == null) return;
            var filePath = GetAppearanceFilePath(window, instanceId);
            if (!File.Exists(filePath)) return;

            var info = EntityBase.DeserializeJsonFile<AppearanceInfo>(filePath);
            if (info == null || info.Width <= 0 || info.Height <= 0) return;
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = info.Left;
            window.Top = info.Top;
            window.Width = info.Width;
            window.Height = info.Height;
            window.WindowState = info.WindowState == WindowState.Minimized ? WindowState.Normal : info.WindowState;
        }

        /// <summary>ウィンドウの位置と大きさを保存します。</summary>
        public static void SaveToAppearanceInfo(Window window, string instanceId = "")
        {
            if (window == null) return;
            var bounds = window.WindowState == WindowState.Normal
                ? new Rect(window.Left, window.Top, window.Width, window.Height)
                : window.RestoreBounds;
            var info = new AppearanceInfo { Left = bounds.Left, Top = bounds.Top, Width = bounds.Width, Height = bounds.Height, WindowState = window.WindowState };
            var filePath = GetAppearanceFilePath(window, instanceId);
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllText(filePath, EntityBase.SerializeJson(info), Encoding.UTF8);
        }

        #endregion

        /// <summary>入力中のテキストをデータに反映します。</summary>
        public static void TextUpdateSource()
        {
            (Keyboard.FocusedElement as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }

        /// <summary>ファイルダイアログの初期フォルダ (最後に使ったファイルのフォルダ、無ければドキュメント)</summary>
        public static string GetCurrentDocumentFolder()
        {
            var last = BindManager.Get(BindManager.InstanceID).Settings.SettingInfo.FileHistrys.FirstOrDefault();
            var folder = string.IsNullOrEmpty(last) ? null : Path.GetDirectoryName(last);
            return folder != null && Directory.Exists(folder) ? folder : Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        /// <summary>ページの入力コントロールに付ける共通のイベント (入力で変更ありにする)</summary>
        public static List<EventDefinition> CreateGeneralEventDefinitions(AppWindowManager wm)
        {
            return new List<EventDefinition>
            {
                new EventDefinition { TargetType = typeof(TextBox), EventName = nameof(TextBox.TextChanged), ExecuteAction = (sender, e) => { if (((TextBox)sender).IsKeyboardFocusWithin) wm.IsViewPageDataContextChanged = true; } },
                new EventDefinition { TargetType = typeof(ComboBox), EventName = nameof(ComboBox.SelectionChanged), ExecuteAction = (sender, e) => { if (((ComboBox)sender).IsKeyboardFocusWithin) wm.IsViewPageDataContextChanged = true; } },
                new EventDefinition { TargetType = typeof(TextBox), EventName = nameof(TextBox.GotKeyboardFocus), ExecuteAction = (sender, e) => ((TextBox)sender).SelectAll() },
            };
        }

        /// <summary>スタイルのプロパティの値を設定します (同じプロパティの Setter があれば置き換える)。</summary>
        public static void SetSetter(this Style style, DependencyProperty property, object value)
        {
            var old = style.Setters.OfType<Setter>().FirstOrDefault(s => s.Property == property);
            if (old != null) style.Setters.Remove(old);
            style.Setters.Add(new Setter(property, value));
        }

        /// <summary>色の文字列 (#AARRGGBB や色名) のブラシを返します。</summary>
        public static Brush GetBrush(string color)
        {
            if (string.IsNullOrWhiteSpace(color)) return null;
            var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
            brush.Freeze();
            return brush;
        }

        /// <summary>
        /// 構造体の層の絵を並べた絵を返します (縦向きは左から右へ、横向きは上から下へ)。
        /// </summary>
        /// <param name="imageList">層ごとの絵のパスまたは URI</param>
        /// <param name="orientation">絵の向き</param>
        public static ImageSource GetWallImage(List<string> imageList, OrientationType orientation)
        {
            var group = new DrawingGroup();
            double offset = 0;
            foreach (var source in imageList.Where(s => !string.IsNullOrEmpty(s)))
            {
                var image = new BitmapImage(new Uri(source, UriKind.RelativeOrAbsolute));
                var rect = orientation == OrientationType.HORIZONTAL
                    ? new Rect(0, offset, image.Width, image.Height)
                    : new Rect(offset, 0, image.Width, image.Height);
                group.Children.Add(new ImageDrawing(image, rect));
                offset += orientation == OrientationType.HORIZONTAL ? image.Height : image.Width;
            }
            return group.Children.Count == 0 ? null : new DrawingImage(group);
        }
    }
}
