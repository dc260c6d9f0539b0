/*
 * A WPF control that draws a component picture with text labels on its sides, driven by three
 * dependency properties: component type, image string list and orientation. The constructor
 * renders once, and changes to ImageList or PictureOrientation re-render through their change
 * callbacks. StructureKind has no callback, so DoRender must be called after changing it alone.
 * For WALL_FINE the first list entry is shown directly and every label is blanked. For other types
 * the label texts come from UserMappingConst and the image comes from
 * PresentationUtility.GetWallImage.
 */
using Belnedex.Brarerex.AcLoad.Revit.UserMapping.Model;
using Belnedex.CommonEntity.Building;
using AlriDex.Common;
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belnedex.Brarerex.AcLoad.Presentation;
using Belnedex.Brarerex.AcLoad6.Model;

namespace Belnedex.Brarerex.AcLoad.Revit.UserMapping.Presentation.Content {
    /// <summary>
    /// WallImage.xaml の相互作用ロジック
    /// </summary>
    public partial class WallImage :UserControl {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().ReflectedType);

        /// <summary>部材種別</summary>
        public static readonly DependencyProperty StructureKindProperty = DependencyProperty.Register("StructureKind",
            typeof(ComponentTypes),
            typeof(WallImage),
            new PropertyMetadata(ComponentTypes.NONE)
        );

        public ComponentTypes StructureKind {
            get {
                return (ComponentTypes)GetValue(StructureKindProperty);
            }

            set {
                SetValue(StructureKindProperty, value);
            }
        }

        /// <summary>部材イメージ</summary>
        public static readonly DependencyProperty ImageListProperty = DependencyProperty.Register(
            "ImageList",
            typeof(List<string>),
            typeof(WallImage),
            new PropertyMetadata(new List<string>(),
                (s, e) => {
                    var owner = s as WallImage;
                    if( owner != null) {
                        owner.DoRender();
                    }
                })
        );

        /// <summary>部材イメージ</summary>
        public List<string> ImageList {
            get {
                return (List<string>)GetValue(ImageListProperty);
            }

            set {
                SetValue(ImageListProperty, value);
            }
        }

        /// <summary>
        /// The default is VERTICAL, and any change triggers DoRender.
        /// </summary>
        public static readonly DependencyProperty PictureOrientationProperty = DependencyProperty.Register(
            "PictureOrientation",
            typeof(OrientationType),
            typeof(WallImage),
            new PropertyMetadata(OrientationType.VERTICAL, (s, e) => {
                var owner = s as WallImage;
                if (owner != null)
                {
                    owner.DoRender();
                }
            })
        );

        /// <summary>イメージの向き</summary>
        public OrientationType  PictureOrientation {
            get {
                return (OrientationType)GetValue(PictureOrientationProperty);
            }

            set {
                SetValue(PictureOrientationProperty, value);
            }
        }

        public WallImage() {
            logger.Info(LogUtility.GetStartLog());

            InitializeComponent();
            Init();

            logger.Info(LogUtility.GetEndLog());
        }

        /// <summary>
        /// Renders with the current property values; it is public, so callers can force a redraw
        /// after setting StructureKind.
        /// </summary>
        public void Init() {
            logger.Info(LogUtility.GetStartLog());

            DoRender();

            logger.Info(LogUtility.GetEndLog());
        }

        /// <summary>
        /// 描画を行う
        /// </summary>
        public void DoRender()
        {
            // Both sides start with the inner text, and the switch replaces at most one side.
            string left = UserMappingConst.イメージ文字_内;
            string right = UserMappingConst.イメージ文字_内;

            switch (this.StructureKind) {
                case ComponentTypes.WALL_FINE:
                    ImageSourceConverter ic = new ImageSourceConverter();

                    // A null or empty list, or a null first entry, clears the picture instead of
                    // converting.
                    if (this.ImageList != null && this.ImageList.Count != 0 && this.ImageList[0] != null) {
                        // 壁仕上げ外周線
                        this.imgStructure.Source = (ImageSource)ic.ConvertFromString(this.ImageList[0]);
                    } else {
                        this.imgStructure.Source = null;
                    }

                    // This branch returns before the visibility updates below, so the label grids
                    // keep whatever visibility the previous render set.
                    this.tbkLeftString.Text  = "";
                    this.tbkRightString.Text  = "";
                    this.tbkTopString.Text = "";
                    this.tbkBottomString.Text = "";

                    return;
                // For example, COLUMN gives outer text on the left and inner on the right, BEAM
                // gives the reverse, and both footing types put soil text on the right. Every
                // other type, NONE included, keeps inner text on both sides.
                case  ComponentTypes.WALL_CENTERLINE:
                case  ComponentTypes.COLUMN:
                    left = UserMappingConst.イメージ文字_外;
                    break;
                case ComponentTypes.BEAM:
                    right = UserMappingConst.イメージ文字_外;
                    break;
                case ComponentTypes.FOOTING_LONG:
                case ComponentTypes.FOOTING_MAT:
                    right = UserMappingConst.イメージ文字_土壌;
                    break;
                default:
                    break;
            }

            this.tbkLeftString.Text  = left;
            this.tbkRightString.Text  = right;
            // The top and bottom labels reuse the left and right texts with any
            // Environment.NewLine removed.
            this.tbkTopString.Text = left.Replace(Environment.NewLine, "");
            this.tbkBottomString.Text = right.Replace(Environment.NewLine, "");

            // VERTICAL shows only the left and right grids, HORIZONTAL only the top and bottom
            // ones; any other orientation value hides all four.
            this.grdLeft.Visibility   = PictureOrientation == OrientationType.VERTICAL ? Visibility.Visible : Visibility.Collapsed;
            this.grdRight.Visibility  = PictureOrientation == OrientationType.VERTICAL ? Visibility.Visible : Visibility.Collapsed;
            this.grdTop.Visibility    = PictureOrientation == OrientationType.HORIZONTAL ? Visibility.Visible : Visibility.Collapsed;
            this.grdBottom.Visibility = PictureOrientation == OrientationType.HORIZONTAL ? Visibility.Visible : Visibility.Collapsed;

            // A null or empty list is replaced by a new empty list, so GetWallImage never receives
            // null.
            if (this.ImageList != null && this.ImageList.Count > 0)
            {
                this.imgStructure.Source = PresentationUtility.GetWallImage(this.ImageList, PictureOrientation);
            } else {
                this.imgStructure.Source = PresentationUtility.GetWallImage(new List<string>(), PictureOrientation);
            }

        }
    }
}
