/*
 * Static helpers that drive the Teigha graphics view shown in a DrawingPage: repaint, resize,
 * wheel zoom around the cursor, pixel-based panning, orbit tracking, window zoom, fit to extents,
 * camera presets, render mode and a percentage zoom. Most methods fetch
 * page.HelperDevice.ActiveView and change it in place. Zoom percentages compare the view's field
 * size with the page size converted from pixels to millimetres through DisplayDpi, so GetZoom,
 * SetZoom and the MinZoom/MaxZoom limits in Zoom share one scale. Orbiting runs as StartOrbit,
 * then Orbiting per mouse move, then Orbitied, with page.OrbTracker holding the state between
 * calls.
 */
using System;
using System.Windows.Forms;
using Teigha.GraphicsSystem;
using Teigha.Geometry;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using Teigha.GraphicsInterface;
using System.Drawing;
using View = Teigha.GraphicsSystem.View;

namespace Belnedex.Win.Drawing
{
    public static partial class ViewTools
    {
        /// <summary>
        /// Interaction modes for mouse handling; None is zero, so a default value means no mode.
        /// </summary>
        public enum MouseMode { None = 0, Selection, DragDrop, ZoomWindow, Zoom, Orbit, Dolly }
        
        /// <summary>
        /// Does nothing until a helper device exists.
        /// </summary>
        public static void Paint(DrawingPage page)
        {
            if (page.HelperDevice != null)
                page.HelperDevice.Update();
        }

        /// <summary>
        /// Zero-sized pages return early so the view never gets a zero field size.
        /// </summary>
        public static void Resize(DrawingPage page)
        {
            if (page.HelperDevice == null)
                return;
            if (page.Size.Width == 0 || page.Size.Height == 0)
                return;
            using (View view = page.HelperDevice.ActiveView)
            {
                using (AbstractViewPE vpPE = new AbstractViewPE(view))
                {
                    // The page's pixel corners go to world and then eye coordinates, so their X
                    // and Y differences give field width and height in view units; these are
                    // measured before OnSize is called.
                    Point3d pLeft = EntityTools.ToEyeToWorld(page, 0, 0);
                    Point3d pRight = EntityTools.ToEyeToWorld(page, page.Width, page.Height);
                    pLeft = pLeft.TransformBy(vpPE.WorldToEye);
                    pRight = pRight.TransformBy(vpPE.WorldToEye);
                    // Position, target and up vector are kept; only the field size changes.
                    page.HelperDevice.OnSize(page.Size);
                    view.SetView(view.Position, view.Target, view.UpVector,
                        Math.Abs(pRight.X - pLeft.X), Math.Abs(pRight.Y - pLeft.Y));
                }
            }
        }

        /// <summary>
        /// Zooms about the cursor: pans so the cursor offset is undone, scales, then pans back by
        /// the same pixel offset, which after scaling covers a different world distance.
        /// </summary>
        public static void Zoom(DrawingPage page, System.Drawing.Point location, int delta)
        {
            int x = location.X;
            int y = location.Y;
            using (View view = page.HelperDevice.ActiveView)
            {
                Point3d c = view.Position;
                // The camera position in device pixels serves as the view centre; centerX and
                // centerY become the cursor's pixel offset from it, e.g. cursor (500,300) with
                // centre (400,300) gives (100,0).
                c = c.TransformBy(view.WorldToDeviceMatrix);
                Int32 centerX = (int)c.X;
                Int32 centerY = (int)c.Y;
                centerX = x - centerX;
                centerY = y - centerY;
                Dolly(page, -centerX, -centerY);
                double a;
                // A positive wheel delta zooms in by 1 + ZoomFactor; the view's field shrinks by
                // that factor.
                if (delta > 0)  // zoom in
                {
                    a = 1.0 + page.ZoomFactor;
                    if (page.MaxZoom != 0)
                    {
                        double baseWidth = GetBaseSize(page.DisplayDpi, page.Width);
                        double baseHeight = GetBaseSize(page.DisplayDpi, page.Height);
                        // Field width and height the view would have at exactly MaxZoom percent,
                        // e.g. 960 px at 96 dpi is 254 mm, so MaxZoom 400 gives 63.5.
                        double width = baseWidth * (1.0 / (page.MaxZoom / 100.0));
                        double height = baseHeight * (1.0 / (page.MaxZoom / 100.0));
                        double fieldHeight = view.FieldHeight * (1.0 / a);
                        double fieldWidth = view.FieldWidth * (1.0 / a);
                        // If the zoom would pass the limit, the factor is replaced by one that
                        // lands on it, measured along the smaller field dimension.
                        if (width > fieldWidth || height > fieldHeight)
                        {
                            a =  view.FieldHeight < view.FieldWidth ? view.FieldHeight / height :
                                view.FieldWidth / width;
                        }
                    }
                }
                else  // zoom out
                {
                    // Zooming out uses 1 - ZoomFactor; MinZoom bounds how large the field may
                    // grow, checked the same way as MaxZoom.
                    a = 1.0 - page.ZoomFactor;
                    if (page.MinZoom != 0)
                    {
                        double baseWidth = GetBaseSize(page.DisplayDpi, page.Width);
                        double baseHeight = GetBaseSize(page.DisplayDpi, page.Height);
                        double width = baseWidth * (1.0 / (page.MinZoom / 100.0));
                        double height = baseHeight * (1.0 / (page.MinZoom / 100.0));
                        double fieldHeight = view.FieldHeight * (1.0 / a);
                        double fieldWidth = view.FieldWidth * (1.0 / a);
                        if (width < fieldWidth || height < fieldHeight)
                        {
                            a = view.FieldHeight < view.FieldWidth ? view.FieldHeight / height :
                                view.FieldWidth / width;
                        }
                    }
                }
                view.Zoom(a);
                Dolly(page, centerX, centerY);
            }
        }

        public static void KeyDown(DrawingPage page, Keys key)
        {
            switch (key)
            {  
                // Escape is the only key handled; it ends orbiting and invalidates the device.
                case Keys.Escape:
                    DisableCommand(page);
                    if (page.HelperDevice != null)
                        page.HelperDevice.Invalidate();  // need to regen to clean up display
                    break;
            }
        }

        public static void StartOrbit(DrawingPage page, System.Drawing.Point location)
        {
            // The orbit starts from the world point under the cursor.
            page.OrbTracker.Init(page, page.HelperDevice.ActiveView, EntityTools.ToEyeToWorld(page, location.X, location.Y));
        }

        public static void Orbiting(DrawingPage page, System.Drawing.Point location)
        {
            page.OrbTracker.SetValue(EntityTools.ToEyeToWorld(page, location.X, location.Y));
        }

        /// <summary>
        /// Pans by the pixel distance moved since startLocation.
        /// </summary>
        public static void Dolly(DrawingPage page, System.Drawing.Point startLocation, System.Drawing.Point location)
        {
            Dolly(page, location.X - startLocation.X, location.Y - startLocation.Y);
        }

        public static void Orbitied(DrawingPage page)
        {
            page.OrbTracker.Reset();
        }

        /// <summary>
        /// Pixel offsets are negated and mapped back through the inverse of screen times
        /// projection, giving a view-space vector so the drawing follows the mouse.
        /// </summary>
        public static void Dolly(DrawingPage page, int x, int y)
        {
            View view = page.HelperDevice.ActiveView;
            Vector3d pCameraDir = new Vector3d(-x, -y, 0.0);
            pCameraDir = pCameraDir.TransformBy((view.ScreenMatrix * view.ProjectionMatrix).Inverse());
            view.Dolly(pCameraDir);
        }

        /// <summary>
        /// extentsCoef is passed to ZoomExtents; afterwards the changed GsView goes back to the
        /// viewport data through SetView, and orbit state is cleared.
        /// </summary>
        public static void ZoomFitPage(DrawingPage page, double extentsCoef = 1.0)
        {
            using (DBObject pActiveViewportId = Aux.GetActiveViewportId(page.Database).GetObject(OpenMode.ForWrite))
            {
                using (AbstractViewportData vd = new AbstractViewportData(pActiveViewportId))
                {
                    View pView = vd.GsView;
                    ZoomExtents(page, pActiveViewportId, extentsCoef);
                    vd.SetView(pView);
                }
                page.OrbTracker.Reset();
            }
        }

        /// <summary>
        /// Window corners are taken into eye coordinates; a window thinner than 1e-10 in X or Y
        /// leaves the view unchanged.
        /// </summary>
        public static void ZoomWindow(DrawingPage page, Point3d pt1, Point3d pt2)
        {
            using (View view = page.HelperDevice.ActiveView)
            {
                using (AbstractViewPE vpPE = new AbstractViewPE(view))
                {
                    pt1 = pt1.TransformBy(vpPE.WorldToEye);
                    pt2 = pt2.TransformBy(vpPE.WorldToEye);
                    Vector3d v = pt2 - pt1;
                    if (v.X < -1e-10 || v.X > 1e-10)
                        if (v.Y < -1e-10 || v.Y > 1e-10)
                        {
                            // In eye space the window midpoint is an offset from the view centre,
                            // so dollying by it centres the window.
                            Point3d aTarget = pt1 + v / 2.0;
                            view.Dolly(aTarget.GetAsVector());
                            double dXRatio = view.FieldWidth / Math.Abs(v.X);
                            double dYRatio = view.FieldHeight / Math.Abs(v.Y);
                            // The smaller ratio makes the whole window fit, e.g. field 100x50 with
                            // window 20x20 gives ratios 5 and 2.5, so zoom 2.5.
                            view.Zoom(dXRatio < dYRatio ? dXRatio : dYRatio);
                            page.OrbTracker.Reset();
                        }
                }
            }
        }

        /// <summary>
        /// OrbTracker is checked for null because Escape may arrive before it exists.
        /// </summary>
        public static void DisableCommand(DrawingPage page)
        {
            if (page.OrbTracker != null)
                page.OrbTracker.Reset();
        }

        /// <summary>
        /// Aims at the centre of model space's bounds; with no bounds the view is left unchanged.
        /// </summary>
        public static void SetView(DrawingPage page, double xAngle, double yAngle, double zAngle, Vector3d up)
        {
            if (page.Database != null)
            {
                using (View view = page.HelperDevice.ActiveView)
                {
                    using (BlockTable bt = (BlockTable)page.Database.BlockTableId.GetObject(OpenMode.ForRead))
                    {
                        using (BlockTableRecord btr = (BlockTableRecord)bt[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForRead))
                        {
                            if (btr.Bounds.HasValue)
                            {
                                Extents3d ext = btr.Bounds.Value;
                                Point3d minPoint = ext.MinPoint;
                                Point3d maxPoint = ext.MaxPoint;
                                Point3d center = (minPoint + maxPoint.GetAsVector()) / 2.0;
                                Point3d target = new Point3d(center.X, center.Y, center.Z);
                                SetView(page, xAngle, yAngle, zAngle, up, target);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The camera starts at the bounds' minimum X with the target's Y and Z, then is rotated
        /// about axes through the target in X, Y, Z order; zero angles are skipped, and angles go
        /// through Utilities.OdaToRadian first.
        /// </summary>
        public static void SetView(DrawingPage page, double xAngle, double yAngle, double zAngle, Vector3d up, Point3d target)
        {
            if (page.Database != null)
            {
                using (View view = page.HelperDevice.ActiveView)
                {
                    using (BlockTable bt = (BlockTable)page.Database.BlockTableId.GetObject(OpenMode.ForRead))
                    {
                        using (BlockTableRecord btr = (BlockTableRecord)bt[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForRead))
                        {
                            if (btr.Bounds != null)
                            {
                                Extents3d ext = (Extents3d)btr.Bounds;
                                Point3d minPoint = ext.MinPoint;
                                Point3d target1 = new Point3d(minPoint.X, target.Y, target.Z);
                                if (xAngle != 0)
                                    target1 = target1.RotateBy(Utilities.OdaToRadian(xAngle), Vector3d.XAxis, target);
                                if (yAngle != 0)
                                    target1 = target1.RotateBy(Utilities.OdaToRadian(yAngle), Vector3d.YAxis, target);
                                if (zAngle != 0)
                                    target1 = target1.RotateBy(Utilities.OdaToRadian(zAngle), Vector3d.ZAxis, target);

                                // Field size and projection type are kept; only camera position,
                                // target and up vector change.
                                view.SetView(target1, target, up
                                    , view.FieldWidth, view.FieldHeight, view.IsPerspective ?
                                    Projection.Perspective : Projection.Parallel);
                            }
                        }
                    }
                }
            }
        }

        public static void ChangeActiveViewMode(DrawingPage page, RenderMode rndMode)
        {
            page.HelperDevice.ActiveView.Mode = rndMode;
            // After a mode change the whole model is invalidated so every entity regenerates.
            page.HelperDevice.Model.Invalidate(InvalidationHint.kInvalidateAll);
        }        

        /// <summary>
        /// Returns 0 without a size or device; otherwise the shorter page side in mm over the
        /// matching field size, times 100, e.g. 480 px at 96 dpi is 127 mm, and a field height of
        /// 254 gives 50.
        /// </summary>
        public static double GetZoom(DrawingPage page)
        {
            if (page.Width == 0 || page.Height == 0
                || page.HelperDevice == null)
                return 0.0;
            using (View view = page.HelperDevice.ActiveView)
            {
                if (page.Height < page.Width)
                    return GetBaseSize(page.DisplayDpi, page.Height) / view.FieldHeight * 100.0;
                else
                    return GetBaseSize(page.DisplayDpi, page.Width) / view.FieldWidth * 100.0;
            }
        }

        public static void SetZoom(DrawingPage page, double zoom)
        {
            if (page.Width == 0 || page.Height == 0
                || page.HelperDevice == null ||
                zoom == 0.0)
                return;
            // MaxZoom applies only when non-zero; MinZoom is checked only when MaxZoom did not
            // clamp.
            if (page.MaxZoom != 0 && page.MaxZoom < zoom)
                zoom = page.MaxZoom;
            else if (page.MinZoom > zoom)
                zoom = page.MinZoom;
            using (View view = page.HelperDevice.ActiveView)
            {
                double baseWidth = GetBaseSize(page.DisplayDpi, page.Width);
                double baseHeight = GetBaseSize(page.DisplayDpi, page.Height);
                double width = baseWidth * (1.0 / (zoom / 100.0));
                double height = baseHeight * (1.0 / (zoom / 100.0));
                // The zoom factor is the current field over the wanted field along the smaller
                // field dimension.
                view.Zoom(view.FieldHeight < view.FieldWidth ? view.FieldHeight / height :
                    view.FieldWidth / width);
            }
        }

        /// <summary>
        /// Converts a pixel length to millimetres: pixels / dpi gives inches, times 25.4.
        /// </summary>
        private static double GetBaseSize(double displayDpi, double baseLength)
        {
            return (baseLength / displayDpi) * 25.4f; 
        }
    }
}
