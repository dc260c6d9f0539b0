// スタブ: ComponentOne FlexGrid for WPF の XAML 名前空間 (http://schemas.componentone.com/winfx/2006/xaml) の対応付けの代わり。
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.componentone.com/winfx/2006/xaml", "C1.WPF.FlexGrid")]
[assembly: XmlnsPrefix("http://schemas.componentone.com/winfx/2006/xaml", "c1")]
