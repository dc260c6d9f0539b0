  /*
   * Builds a 3D view of a surface model inside a Teigha drawing database and manages an on-screen
   * view cube. FillDatabase must run first: it stores the database and the model, creates one
   * layer per component type plus a frozen layer, and draws each distinct surface as regions (with
   * optional outlines). Openings are drawn as meshes offset to both sides of the surface. Every
   * drawn entity's ObjectId is mapped to its surface or opening Id in ObjectDic. When a region
   * cannot be built, the surface is triangulated with Poly2Tri and failures are recorded in
   * ErrorIdDic. ChangeViewAndGetTarget uses that map and the public filter fields to move entities
   * between their component layer and the frozen layer, then returns a view target. The view cube
   * blocks are defined during FillDatabase; AddViewCube inserts them, SetViewCube positions them
   * around a target, and DeleteViewCube erases them.
   */
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.ComponentModel;
  using Teigha.DatabaseServices;
  using Teigha.Geometry;
  using Teigha.Colors;
  using Teigha.GraphicsInterface;
  using Belnedex.Win.Drawing;
  using AlriDex.SurfaceModel;
  using Belnedex.CommonEntity.Building;
  using System.Drawing;
  using Poly2Tri;
  using AlriDex.ThreeDViewer.SALFR.TelneLin;
  using Surface = AlriDex.SurfaceModel.Surface;
  
  
  
  public class ThreeDViewDrawer
  {
  /// <summary>
  /// Name of the layer that InitializeLayer creates frozen; ChangeViewAndGetTarget moves
  /// filtered-out entities onto it and leaves them out of the returned extents.
  /// </summary>
  public const string 非表示レイヤー名 = "NonVisibleLayer";
  /// <summary>
  /// Layer holding the view cube references. CreateViewCubeBlockTableRecord creates it, and
  /// AddViewCube looks it up with the LayerTable indexer, so it must exist by then.
  /// </summary>
  public const string ビューキューブレイヤー名 = "ViewCubeLayer";
  /// <summary>
  /// Block name of the compass ring. SetViewCube compares BlockReference.Name with it to tell the
  /// ring apart from the six face blocks.
  /// </summary>
  public const string ビューキューブの円の名前 = "ViewCubeCircle";
  
  /// <summary>
  /// Half-width of each face square: the faces span -4 to 4 on X and Y. The ring radii are 2.2 and
  /// 2.7 times this value (8.8 to 10.8). SetViewCube also multiplies it by ViewCubeScale to get the
  /// offset from the target.
  /// </summary>
  public const double ViewCubeSize = 4.0;
        #region 変数
  /// <summary>
  /// ビューキューブのスケールサイズ（空欄は指定なし）
  /// </summary>
  public double ViewCubeScale = 0.0;
  /// <summary>
  /// 表示する【階】
  /// </summary>
  public string BuildingStoreyId = null;
  /// <summary>
  /// 表示する【室】
  /// </summary>
  public string SpaceId = null;
  /// <summary>
  /// 天井上下床すべて表示するか（角取らず表示するか）
  /// </summary>
  public bool IsShowAllSurface = false;
  /// <summary>
  /// シェード等、評価にかかわる影響がない外皮も表示するか
  /// </summary>
  public bool IsShowShadeSurface = false;
  /// <summary>
  /// 天井面を表示するか（空欄はすべて）
  /// </summary>
  public bool IsShowUpperSurface = true;
  /// <summary>
  /// 床面を表示するか（空欄はすべて）
  /// </summary>
  public bool IsShowLowerSurface = true;
  /// <summary>
  /// 周壁面を表示するか（空欄はすべて）
  /// </summary>
  public bool IsShowPelimeterSurface = true;
  /// <summary>
  /// Set by FillDatabase from the current space bounds after the surfaces are added. It is left
  /// unchanged when the bounds have no value.
  /// </summary>
  public Teigha.DatabaseServices.Extents3d Extents;
  /// <summary>
  /// Used both for the layer colours in InitializeLayer and for the entity colours in AddSurface; a
  /// missing key falls back to another colour.
  /// </summary>
  private Dictionary<ComponentTypes, System.Drawing.Color> _colorDict = null;
  /// <summary>
  /// Maps each drawn entity to the Id of the surface or opening it came from. Several entities can
  /// share one Id: the outline, the regions, one region per triangle, and both sides of an opening.
  /// </summary>
  private Dictionary<ObjectId, string> _objectDic;
  public Dictionary<ObjectId, string> ObjectDic
  {
    get { return _objectDic; }
  }
  /// <summary>
  /// エラー情報リスト
  /// </summary>
  public Dictionary<string, SALER3DViewerWindow.ErrorInfo> ErrorIdDic = null;
  /// <summary>
  /// エラー情報
  /// </summary>
  private SALER3DViewerWindow.ErrorInfo errorInfo = SALER3DViewerWindow.ErrorInfo.None;
  #endregion
  /// <summary>
  /// _pdb, _doc and _almDoc are captured by FillDatabase; every other public method reads _pdb, so
  /// FillDatabase must be called first.
  /// </summary>
  private Database _pdb = null;
  private Document _doc = null;
  private Belnedex.Brarerex.AcLoad6.Model.AlmDocument _almDoc = null;
  /// <summary>
  /// Filled by AddViewCube, read by SetViewCube, and set back to null by DeleteViewCube.
  /// </summary>
  private Teigha.DatabaseServices.ObjectIdCollection _viewCuveIds = null;

  /// <summary>
  /// データベースに3Dビューデータを挿入する
  /// </summary>
  /// <param name="db"></param>
  /// <param name="doc">表示する幾何モデル</param>
  /// <param name="almDoc">表示する用途情報</param>
  /// <param name="colorDict">構成部位ごとの表示色の辞書情報</param>
  /// <param name="isLine">ポリラインにするか、面とするか</param>
  /// <returns></returns>
  public bool FillDatabase(Database db, Document doc, Belnedex.Brarerex.AcLoad6.Model.AlmDocument almDoc, Dictionary<ComponentTypes, System.Drawing.Color> colorDict, bool isLine)
  {
  	bool ret = false;
  	_pdb = db;
  	_colorDict = colorDict;
  	_doc = doc;
  	_almDoc = almDoc;
  	_objectDic = new Dictionary<ObjectId, string>();
  	ErrorIdDic = new Dictionary<string, SALER3DViewerWindow.ErrorInfo>();
  	// Ids already drawn, so a surface listed more than once in AllSurfaces is converted only once.
  	List<string> surIdList = new List<string>();
  
  	// All drawing happens in one transaction. ret becomes true only after Commit; an exception
  	// propagates instead of returning false.
  	Teigha.DatabaseServices.Transaction ta = db.TransactionManager.StartTransaction();
  	using (ta)
  	{
  		// The layers must exist before AddSurface runs, because GetLayer returns ObjectId.Null for
  		// a layer name that is not in the table.
  		InitializeLayer(ta);
  		using (BlockTableRecord bBTR = ta.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord)
  		{
  			foreach (Surface aSurface in doc.AllSurfaces)
  			{
  
  				if (!surIdList.Contains(aSurface.Id))
  				{
  					AddSurface(bBTR, aSurface,  isLine);
  					surIdList.Add(aSurface.Id);
  				}
  
  			}
  			// These bounds cover only the surface entities; view cube references are placed in the
  			// current space later by AddViewCube.
  			if (bBTR.Bounds.HasValue)
  			{
  				Extents = bBTR.Bounds.Value;
  			}
  		}
  		//ビューキューブを作成
  		CreateViewCubeBlockTableRecord(db,ta);
  
  		ta.Commit();
  		ret = true;
  	}
  	return ret;
  }
  
  /// <summary>
  /// 現在の設定から、レイヤーの表示設定を変更する
  /// </summary>
  /// <returns></returns>
  public Point3d ChangeViewAndGetTarget()
  {
  	// Starts empty and grows only with entities that stay on a visible layer.
  	Teigha.DatabaseServices.Extents3d ext = new Teigha.DatabaseServices.Extents3d();
  	Teigha.DatabaseServices.Transaction ta = _pdb.TransactionManager.StartTransaction();
  	using (ta)
  	{
  		ObjectId firstLayerId = GetLayer(_pdb, 非表示レイヤー名);
  		foreach (ObjectId oid in _objectDic.Keys)
  		{
  			string surfaceAndOpeningId = _objectDic[oid];
  			// Entities mapped to an empty Id keep their current layer and are skipped.
  			if (string.IsNullOrEmpty(surfaceAndOpeningId))
  			{
  				continue;
  			}
  			ObjectId layerId = ObjectId.Null;
  			Surface surface = null;
  			Space axSpace = null;
  			Space rfSpace = null;
  			// The Id is matched against surfaces first, then against openings. An opening's entity
  			// takes the layer and the spaces of the surface that owns it, and the first match
  			// wins.
  			if (_doc.AllSurfaces.Any(item => item.Id == surfaceAndOpeningId))
  			{
  				surface = _doc.AllSurfaces.FirstOrDefault<Surface>(item => item.Id == surfaceAndOpeningId);
  				layerId = GetLayer(surface.ComponentType);
  				// A surface can refer to two spaces. The entity stays visible if either space
  				// passes IsCheckShowLayer.
  				axSpace = _doc.Spaces.FirstOrDefault<Space>(item => item.Id == surface.SpaceIdRef1);
  				rfSpace = _doc.Spaces.FirstOrDefault<Space>(item => item.Id == surface.SpaceIdRef2);
  
  			}
  			else if (_doc.AllSurfaces.Any(su => su.Openings.Any(op => op.Id == surfaceAndOpeningId)))
  			{
  				surface = _doc.AllSurfaces.Where<Surface>(su => su.Openings.Any(op => op.Id == surfaceAndOpeningId)).FirstOrDefault<Surface>();
  				layerId = GetLayer(surface.ComponentType);
  				axSpace = _doc.Spaces.FirstOrDefault<Space>(item => item.Id == surface.SpaceIdRef1);
  				rfSpace = _doc.Spaces.FirstOrDefault<Space>(item => item.Id == surface.SpaceIdRef2);
  			}
  			using (Teigha.DatabaseServices.Entity item = ta.GetObject(oid, OpenMode.ForRead) as Teigha.DatabaseServices.Entity)
  			{
  				ObjectId newLayerId = ObjectId.Null;
  				bool axCheck = IsCheckShowLayer(surface, axSpace);
  				bool rfCheck = IsCheckShowLayer(surface, rfSpace);
  				if (axCheck == true || rfCheck == true)
  				{
  					newLayerId = layerId;
  				}
  				else
  				{
  					newLayerId = firstLayerId;
  				}
  				// The entity is opened for write only when its layer really changes.
  				if (item.LayerId != newLayerId)
  				{
  					item.UpgradeOpen();
  					item.LayerId = newLayerId;
  				}
  				// Only entities that remain visible widen the extents used for the target.
  				if (newLayerId != firstLayerId)
  				{
  					ext.AddExtents(item.Bounds.Value);
  				}
  			}
  		}
  		ta.Commit();
  	}
  	// Midpoint of the visible extents: for example, min (0,0,0) and max (10,20,30) give (5,10,15).
  	Point3d vec = (ext.MinPoint + ext.MaxPoint.GetAsVector()) / 2.0;
  	return new Point3d(vec.X, vec.Y, vec.Z);
  }
  /// <summary>
  /// 対象の部材を表示するか
  /// </summary>
  /// <param name="axSpace"></param>
  /// <returns></returns>
  private bool IsCheckShowLayer(Surface surface, Space axSpace)
  {
  	// Checks run in order and the first failing one hides the surface: shade type, space
  	// membership, space or storey filter, then the face categories.
  	if (!IsShowShadeSurface && surface.ComponentType == ComponentTypes.SHD)
  	{
  		return false;
  	}
  	// A null space (an unresolved reference) or a space that does not list the surface hides it
  	// for that side.
  	if (axSpace == null || !axSpace.SurfaceIds.Any(id => id == surface.Id))
  	{
  		return false;
  	}
  	if (SpaceId != null && SpaceId.Length > 0)
  	{
  		if (axSpace.Id != SpaceId)
  		{
  			return false;
  		}
  	}

  	else if (BuildingStoreyId != null && BuildingStoreyId.Length > 0)
  	{
  		if (axSpace.BuildingStoreyIdRef != BuildingStoreyId)
  		{
  			return false;
  		}

  	}
  	// A surface listed in several categories is hidden if any of those categories is switched off.
  	if (!IsShowAllSurface)
  	{
  		if (!IsShowUpperSurface && axSpace.UpperSurfaceIds.Contains(surface.Id))
  		{
  			return false;
  		}
  		if (!IsShowLowerSurface && axSpace.LowerSurfaceIds.Contains(surface.Id))
  		{
  			return false;
  		}
  		if (!IsShowPelimeterSurface && axSpace.PelimeterSegments.Any(ps => ps.SurfaceIds.Contains(surface.Id)))
  		{
  			return false;
  		}
  	}
  	return true;
  }
  /// <summary>
  /// ビューキューブ作成
  /// </summary>
  /// <param name="db"></param>
  /// <param name="ta"></param>
  public void CreateViewCubeBlockTableRecord(Database db, Teigha.DatabaseServices.Transaction ta)
  {
  
  	// AddLayer does nothing when the layer already exists, so the gray, unfrozen settings apply
  	// only on first creation.
  	AddLayer(db, ta, ビューキューブレイヤー名, System.Drawing.Color.Gray, true);
  
  	//四角と文字
  	double size = ViewCubeSize;
  
  	using (BlockTable bTable = ta.GetObject(db.BlockTableId, OpenMode.ForWrite) as BlockTable)
  	{
  		Point3d p = Point3d.Origin;
  		// Defines one block per ViewCubeDirectionKeys value, named by the enum's ToString.
  		// AddViewCube and GetViewCubeType depend on these names.
  		foreach (ViewCubeDirectionKeys item in Enum.GetValues(typeof(ViewCubeDirectionKeys)))
  		{
  			using (BlockTableRecord bBTR = ta.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord)
  			using (BlockTableRecord bTableRecord = new BlockTableRecord())
  			{
  				bTableRecord.Name = item.ToString();
  				bTable.Add(bTableRecord);
  
  				// Multiplied by size, these vectors give the square's corners in this order:
  				// (-4,4), (4,4), (4,-4), (-4,-4), in the XY plane around the origin.
  				Vector3d vleftBottom = new Vector3d(-1.0, 1.0, 0);
  				Vector3d vrightBottom = new Vector3d(1.0, 1.0, 0);
  				Vector3d vrightTop = new Vector3d(1.0, -1.0, 0.0);
  				Vector3d vleftTop = new Vector3d(-1.0, -1.0, 0);
  
  				using (PolyFaceMesh pMesh = new PolyFaceMesh())
  				{
  					pMesh.SetDatabaseDefaults(db);
  					Point3dCollection vertices = new Point3dCollection();
  					vertices.Add(p + vleftBottom * size);
  					vertices.Add(p + vrightBottom * size);
  					vertices.Add(p + vrightTop * size);
  					vertices.Add(p + vleftTop * size);
  					foreach (Point3d vert in vertices)
  					{
  						AppendPfMeshVertex(pMesh, vert.X, vert.Y, vert.Z);
  					}
  					// Face indices are 1-based positions of the four vertices just appended. White
  					// has alpha 255, so the face transparency is 255.
  					AppendFaceRecord(pMesh, 1, 2, 3, 4, System.Drawing.Color.White);
  					bTableRecord.AppendEntity(pMesh);
  
  					using (MText mtext = new MText())
  					{
  						mtext.SetDatabaseDefaults(db);
  						bTableRecord.AppendEntity(mtext);
  						mtext.Normal = Vector3d.ZAxis;
  						// The text is lifted 0.0005 along Z so it is not coplanar with the face
  						// square.
  						mtext.Location = p + mtext.Normal * 0.0005;
  						// With size 4 the label is 3.6 units tall, filling most of the 8-unit
  						// square.
  						mtext.TextHeight = size * 0.9;
  						mtext.Attachment = AttachmentPoint.MiddleCenter;
  						mtext.Color = Teigha.Colors.Color.FromColor(System.Drawing.Color.Black);
  						mtext.Direction = Vector3d.XAxis;
  						mtext.Contents = item.ToString();
  					}
  				}
  			}
  		}
  
  		using (BlockTableRecord bTableRecordCircle = new BlockTableRecord())
  		{
  			bTableRecordCircle.Name = ビューキューブの円の名前;
  			bTable.Add(bTableRecordCircle);
  
  			// The ring is 16 quads, each spanning 22.5 degrees between radius 8.8 (size*2.2) and
  			// radius 10.8 (size*2.7).
  			int segmentCount = 16;
  			// Rotation of one segment, 360/16 = 22.5 degrees, about the Z axis through the origin;
  			// the angle is passed through Utilities.OdaToRadian.
  			Matrix3d segmentRotation = Matrix3d.Rotation(Utilities.OdaToRadian(360.0 / segmentCount), Vector3d.ZAxis, Point3d.Origin);
  			Point3d point1 = Point3d.Origin + size * 2.7 * Vector3d.XAxis;
  			Point3d point2 = Point3d.Origin + size * 2.2 * Vector3d.XAxis;
  
  
  			for (int cnt = 0; cnt < segmentCount; cnt++)
  			{
  				// Each pass rotates both edge points by one segment, and the rotated points start
  				// the next quad. After 16 steps the last quad closes onto the first.
  				Point3d pNext1 = point1.TransformBy(segmentRotation);
  				Point3d pNext2 = point2.TransformBy(segmentRotation);
  				using (PolyFaceMesh pMesh = new PolyFaceMesh())
  				{
  
  					pMesh.SetDatabaseDefaults(db);
  					bTableRecordCircle.AppendEntity(pMesh);
  
  					Point3dCollection vertices = new Point3dCollection();
  					vertices.Add(point1);
  					vertices.Add(point2);
  					vertices.Add(pNext2);
  					vertices.Add(pNext1);
  
  		
  					foreach (Point3d vert in vertices)
  					{
  						AppendPfMeshVertex(pMesh, vert.X, vert.Y, vert.Z);
  					}
  					AppendFaceRecord(pMesh, 1, 2, 3, 4, System.Drawing.Color.DarkGray);
  					// A mesh-level transparency of 150 is set in addition to the face record's
  					// value, which comes from the colour's alpha.
  					pMesh.Transparency = new Transparency(150);
  					point1 = pNext1;
  					point2 = pNext2;
  				}
  			}
  
  
  			using (MText mtext = new MText())
  			{
  				mtext.SetDatabaseDefaults(db);
  				bTableRecordCircle.AppendEntity(mtext);
  				mtext.Normal = Vector3d.ZAxis;
  				// The four direction labels sit 9.8 units (size*2.45) from the origin, between the
  				// ring's two radii: north on +Y, east on +X, south on -Y, west on -X.
  				mtext.Location = p + Vector3d.YAxis * size * 2.45;
  				mtext.TextHeight = size * 0.7;
  				mtext.Attachment = AttachmentPoint.MiddleCenter;
  				mtext.Color = Teigha.Colors.Color.FromColor(System.Drawing.Color.White);
  				mtext.Direction = Vector3d.XAxis;
  				mtext.Contents = "北";
  			}
  			using (MText mtext = new MText())
  			{
  				mtext.SetDatabaseDefaults(db);
  				bTableRecordCircle.AppendEntity(mtext);
  				mtext.Normal = Vector3d.ZAxis;
  				mtext.Location = p + Vector3d.XAxis * size * 2.45;
  				mtext.TextHeight = size * 0.7;
  				mtext.Attachment = AttachmentPoint.MiddleCenter;
  				mtext.Color = Teigha.Colors.Color.FromColor(System.Drawing.Color.White);
  				mtext.Direction = Vector3d.XAxis;
  				mtext.Contents = "東";
  			}
  			using (MText mtext = new MText())
  			{
  				mtext.SetDatabaseDefaults(db);
  				bTableRecordCircle.AppendEntity(mtext);
  				mtext.Normal = Vector3d.ZAxis;
  				mtext.Location = p + -Vector3d.YAxis * size * 2.45;
  				mtext.TextHeight = size * 0.7;
  				mtext.Attachment = AttachmentPoint.MiddleCenter;
  				mtext.Color = Teigha.Colors.Color.FromColor(System.Drawing.Color.White);
  				mtext.Direction = Vector3d.XAxis;
  				mtext.Contents = "南";
  			}
  			using (MText mtext = new MText())
  			{
  				mtext.SetDatabaseDefaults(db);
  				bTableRecordCircle.AppendEntity(mtext);
  				mtext.Normal = Vector3d.ZAxis;
  				mtext.Location = p + -Vector3d.XAxis * size * 2.45;
  				mtext.TextHeight = size * 0.7;
  				mtext.Attachment = AttachmentPoint.MiddleCenter;
  				mtext.Color = Teigha.Colors.Color.FromColor(System.Drawing.Color.White);
  				mtext.Direction = Vector3d.XAxis;
  				mtext.Contents = "西";
  
  			}
  		}
  	}
  	return;
  }
  /// <summary>
  /// ビューキューブのキーのタグからデータを取得
  /// </summary>
  /// <param name="tag"></param>
  /// <returns></returns>
  public static ViewCubeDirectionKeys GetViewCubeType(string tag)
  {
  	// Matches a tag against the enum names written into each block's attribute by AddViewCube.
  	foreach (ViewCubeDirectionKeys type in Enum.GetValues(typeof(ViewCubeDirectionKeys)))
  	{
  		if (type.ToString() == tag)
  		{
  			return type;
  		}
  	}
  	// An unknown tag falls back to 上, the first enum value.
  	return ViewCubeDirectionKeys.上;
  }
  /// <summary>
  /// ビューキューブを配置する
  /// </summary>
  public void AddViewCube()
  {
  	// A fresh collection is created on each call, so references from an earlier call are no longer
  	// tracked here.
  	_viewCuveIds = new ObjectIdCollection();
  	Teigha.DatabaseServices.Transaction ta = _pdb.TransactionManager.StartTransaction();
  	using (ta)
  	{
  
  		ObjectId layerId = ObjectId.Null;
  		using (LayerTable layerTable = ta.GetObject(_pdb.LayerTableId, OpenMode.ForRead) as LayerTable)
  		{
  			// The indexer needs the layer to exist; CreateViewCubeBlockTableRecord creates it
  			// during FillDatabase.
  			layerId = layerTable[ビューキューブレイヤー名];
  		}
  		using (BlockTableRecord bBTR = ta.GetObject(_pdb.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord)
  		{
  
  			foreach (ViewCubeDirectionKeys item in Enum.GetValues(typeof(ViewCubeDirectionKeys)))
  			{
  				ViewCubeItem cubeItem = GetViewCubeItem(item);
  
  				ObjectId baseId = ObjectId.Null;
  
  				using (BlockTable bTable = ta.GetObject(_pdb.BlockTableId, OpenMode.ForRead) as BlockTable)
  				{
  					// If no block with this name exists, baseId stays ObjectId.Null.
  					if (bTable.Has(item.ToString()))
  					{
  						baseId = bTable[item.ToString()];
  					}
  				}
  				using (BlockReference blkRef = new BlockReference(Point3d.Origin, baseId))
  				{
  					blkRef.SetDatabaseDefaults(_pdb);
  					bBTR.AppendEntity(blkRef);
  
  					blkRef.LayerId = layerId;
  
  					// The attribute's tag carries the direction name. SetViewCube reads it back
  					// through GetViewCubeType to choose the normal for this face.
  					using (AttributeReference attrRef = new AttributeReference())
  					{
  						attrRef.Tag = item.ToString();
  						blkRef.AttributeCollection.AppendAttribute(attrRef);
  					}
  					_viewCuveIds.Add(blkRef.Id);
  				}
  			}
  
  			ObjectId circleId = ObjectId.Null;
  
  			using (BlockTable bTable = ta.GetObject(_pdb.BlockTableId, OpenMode.ForRead) as BlockTable)
  			{
  				if (bTable.Has(ビューキューブの円の名前))
  				{
  					circleId = bTable[ビューキューブの円の名前];
  				}
  			}
  			// The ring reference has no attribute; SetViewCube identifies it by its block name
  			// instead.
  			using (BlockReference blkRef = new BlockReference(Point3d.Origin, circleId))
  			{
  				blkRef.SetDatabaseDefaults(_pdb);
  				bBTR.AppendEntity(blkRef);
  
  				blkRef.LayerId = layerId;
  				_viewCuveIds.Add(blkRef.Id);
  			}
  		}
  
  		ta.Commit();
  	}
  }
  /// <summary>
  /// ビューの向きを設定する
  /// </summary>
  /// <param name="target"></param>
  public void SetViewCube(Point3d target)
  {
  	Teigha.DatabaseServices.Transaction ta = _pdb.TransactionManager.StartTransaction();
  
  	using (ta)
  	{
  		foreach (ObjectId id in _viewCuveIds)
  		{
  			// Opened through the transaction started above, because GetObject on an ObjectId uses
  			// the top transaction.
  			using (Teigha.DatabaseServices.Entity item = id.GetObject(OpenMode.ForWrite) as Teigha.DatabaseServices.Entity)
  			{
  				if (item.GetType() == typeof(BlockReference))
  				{
  					BlockReference blkRef = (BlockReference)item;
  					if (blkRef.Name == ビューキューブの円の名前)
  					{
  						// The block is rescaled uniformly only when ViewCubeScale is non-zero and
  						// differs from the current X scale.
  						if (ViewCubeScale != 0.0)
  						{
  							if (ViewCubeScale != blkRef.ScaleFactors.X)
  							{
  								blkRef.ScaleFactors = new Scale3d(ViewCubeScale);
  							}
  						}
  						blkRef.Normal = Vector3d.ZAxis;
  						// The ring lies flat below the target. With scale 2 it sits 4*2 = 8 units
  						// under it.
  						blkRef.Position = target - Vector3d.ZAxis * ViewCubeSize * ViewCubeScale;
  						continue;
  					}
  					else
  					{
  						if (blkRef.AttributeCollection.Count > 0)
  						{
  							Teigha.DatabaseServices.AttributeReference attrRef
  								= blkRef.AttributeCollection[0].GetObject(OpenMode.ForRead) as Teigha.DatabaseServices.AttributeReference;
  							try
  							{
  								ViewCubeItem cubeItem = GetViewCubeItem(GetViewCubeType(attrRef.Tag));
  								// Each face moves out from the target along its normal by
  								// size*scale. With scale 2, faces of half-width 8 placed 8 units
  								// out form a cube of edge 16 centred on the target.
  								Point3d basePosition = target + cubeItem.Normal * ViewCubeSize * ViewCubeScale;
  
  								if (ViewCubeScale != 0.0)
  								{
  									if (ViewCubeScale != blkRef.ScaleFactors.X)
  									{
  										blkRef.ScaleFactors = new Scale3d(ViewCubeScale);
  									}
  								}
  
  								// Setting Normal turns the block's XY plane to face along the cube
  								// direction, so each square faces outward.
  								blkRef.Normal = cubeItem.Normal;
  								blkRef.Position = basePosition;
  							}
  							finally
  							{
  								if (attrRef != null)
  								{
  									attrRef.Dispose();
  								}
  							}
  						}
  					}
  				}
  			}
  		}
  		ta.Commit();
  	}
  }
  /// <summary>
  /// ビューキューブを削除する
  /// </summary>
  public void DeleteViewCube()
  {
  	// Safe to call when no cube was placed; the collection ends up null in both cases.
  	if (_viewCuveIds != null)
  	{
  		Teigha.DatabaseServices.Transaction ta = _pdb.TransactionManager.StartTransaction();
  		using (ta)
  		{
  			foreach (ObjectId id in _viewCuveIds)
  			{
  				using (Teigha.DatabaseServices.Entity ent = ta.GetObject(id, OpenMode.ForWrite) as Teigha.DatabaseServices.Entity)
  				{
  					ent.Erase();
  				}
  			}
  			ta.Commit();
  		}
  		_viewCuveIds.Clear();
  	}
  	_viewCuveIds = null;
  }
  /// <summary>
  /// ビューキューブの設定情報
  /// </summary>
  /// <param name="key"></param>
  /// <returns></returns>
  private static ViewCubeItem GetViewCubeItem(ViewCubeDirectionKeys key)
  {
  	// overColor is red for every key. Each case sets a face colour and an outward unit normal, and
  	// the six cases cover all enum values.
  	ViewCubeItem item = new ViewCubeItem();
  	item.overColor = System.Drawing.Color.Red;
  	switch (key)
  	{
  		case ViewCubeDirectionKeys.上:
  			item.normalColor = System.Drawing.Color.YellowGreen;
  			item.Normal = Vector3d.ZAxis;
  			break;
  		case ViewCubeDirectionKeys.下:
  			item.normalColor = System.Drawing.Color.Yellow;
  			item.Normal = -Vector3d.ZAxis;
  			break;
  
  		// 前 faces -Y and 後 faces +Y; 右 and 左 face +X and -X.
  		case ViewCubeDirectionKeys.前:
  			item.normalColor = System.Drawing.Color.Red;
  			item.Normal = -Vector3d.YAxis;
  			break;
  		case ViewCubeDirectionKeys.右:
  			item.normalColor = System.Drawing.Color.Gray;
  			item.Normal = Vector3d.XAxis;
  			break;
  		case ViewCubeDirectionKeys.左:
  			item.normalColor = System.Drawing.Color.Green;
  			item.Normal = -Vector3d.XAxis;
  			break;
  		case ViewCubeDirectionKeys.後:
  			item.normalColor = System.Drawing.Color.Blue;
  			item.Normal = Vector3d.YAxis;
  			break;
  	}
  
  	return item;
  }
  
  /// <summary>
  /// Holds per-direction settings. Only Normal is read in this file, by SetViewCube.
  /// </summary>
  public struct ViewCubeItem
  {
  	public System.Drawing.Color overColor;
  	public System.Drawing.Color normalColor;
  	public Vector3d Normal;
  }
  
  /// <summary>
  /// Enum.GetValues walks the values in this declared order when the blocks are created and placed.
  /// </summary>
  public enum ViewCubeDirectionKeys
  {
  	上,
  	下,
  	前,
  	後,
  	右,
  	左,
  }
  
  
  /// <summary>
  /// ポリフェイスの作成にメッシュ頂点を付加する
  /// </summary>
  /// <param name="pMesh"></param>
  /// <param name="x"></param>
  /// <param name="y"></param>
  /// <param name="z"></param>
  public static void AppendPfMeshVertex(PolyFaceMesh pMesh, double x, double y, double z)
  {
  	// The vertex is appended before its Position is set. Mesh vertices are numbered from 1 in the
  	// order they are appended, and face records refer to those numbers.
  	using (PolyFaceMeshVertex pfVertex = new PolyFaceMeshVertex())
  	{
  		pMesh.AppendVertex(pfVertex);
  		pfVertex.Position = new Point3d(x, y, z);
  	}
  }
  /// <summary>
  /// ポリフェイスの作成にフェイスを付加する
  /// </summary>
  /// <param name="pMesh"></param>
  /// <param name="i1"></param>
  /// <param name="i2"></param>
  /// <param name="i3"></param>
  /// <param name="i4"></param>
  /// <param name="color"></param>
  public static void AppendFaceRecord(PolyFaceMesh pMesh, short i1, short i2, short i3, short i4, System.Drawing.Color color)
  {
  	// The face transparency comes from the colour's alpha. AddSurfaceOpening passes 0 as the
  	// fourth index for a three-point loop.
  	using (FaceRecord frecord = new FaceRecord())
  	{
  		pMesh.AppendFaceRecord(frecord);
  		frecord.Color = Teigha.Colors.Color.FromColor(color);
  		frecord.Transparency = new Transparency(color.A);
  
  		frecord.SetVertexAt(0, i1);
  		frecord.SetVertexAt(1, i2);
  		frecord.SetVertexAt(2, i3);
  		frecord.SetVertexAt(3, i4);
  	}
  }
  /// <summary>
  /// レイヤーを初期化する
  /// </summary>
  /// <param name="ta"></param>
  private void InitializeLayer(Teigha.DatabaseServices.Transaction ta)
  {
  	// Creates one layer per ComponentTypes value, named by its ToString, coloured from _colorDict
  	// or gray. Layers that already exist keep their old colour.
  	foreach (ComponentTypes type in Enum.GetValues(typeof(ComponentTypes)))
  	{
  		if (_colorDict.ContainsKey(type))
  		{
  			AddLayer(_pdb, ta, type.ToString(), _colorDict[type]);
  		}
  		else
  		{
  			AddLayer(_pdb, ta, type.ToString(), System.Drawing.Color.Gray);
  		}
  	}
  	// The hidden layer is created frozen (visible false) and used as the target layer for filtered
  	// entities.
  	AddLayer(_pdb, ta, 非表示レイヤー名, System.Drawing.Color.White, false);
  }
  /// <summary>
  /// レイヤーを追加する
  /// </summary>
  /// <param name="pDb"></param>
  /// <param name="ta"></param>
  /// <param name="name"></param>
  /// <param name="color"></param>
  /// <param name="visible"></param>
  /// <returns></returns>
  private static ObjectId AddLayer(Database pDb, Teigha.DatabaseServices.Transaction ta, string name, System.Drawing.Color color, bool visible = true)
  {
  	// Returns the new layer's Id, or ObjectId.Null when the name already exists rather than the
  	// existing Id. visible=false creates the layer frozen.
  	using (LayerTable layerTable = ta.GetObject(pDb.LayerTableId, OpenMode.ForWrite) as LayerTable)
  	{
  		if (!layerTable.Has(name))
  		{
  			using (LayerTableRecord layerTableRecord = new LayerTableRecord())
  			{
  				layerTableRecord.Name = name;
  				layerTableRecord.Color = Teigha.Colors.Color.FromColor(color);
  				layerTableRecord.IsFrozen = !visible;
  				return layerTable.Add(layerTableRecord);
  			}
  		}
  		else
  		{
  			return ObjectId.Null;
  		}
  	}
  }
  /// <summary>
  /// レイヤーを取得
  /// </summary>
  /// <param name="type"></param>
  /// <returns></returns>
  private ObjectId GetLayer(ComponentTypes type)
  {
  	return GetLayer(_pdb, type.ToString());
  }
  /// <summary>
  /// Needs an active transaction because it opens the layer table through ObjectId.GetObject;
  /// returns Null for an unknown name.
  /// </summary>
  private ObjectId GetLayer(Database pDb, string name)
  {
  	ObjectId oid = pDb.LayerTableId;
  	using (LayerTable layerTable = oid.GetObject(OpenMode.ForRead) as LayerTable)
  	{
  
  		if (layerTable.Has(name))
  		{
  			oid = layerTable[name];
  		}
  		else
  		{
  			oid = ObjectId.Null;
  		}
  	}
  	return oid;
  }
  /// <summary>
  /// サーフェイス情報を表示する
  /// </summary>
  /// <param name="bBTR">表示先</param>
  /// <param name="aSurface">表示したいサーフェイス情報</param>
  /// <param name="isLine">ポリラインにするか、面とするか</param>
  private void AddSurface(BlockTableRecord bBTR, Surface aSurface, bool isLine)
  {
  	System.Drawing.Color aColor;
  
  	// Openings are drawn only after the surface itself has been drawn successfully.
  	bool isOpen = aSurface.Openings.Count > 0 ? true : false;
  
  
  	if (_colorDict.ContainsKey(aSurface.ComponentType))
  	{
  		aColor = _colorDict[aSurface.ComponentType];
  	}
  	else
  	{
  		// Colour used for surfaces whose component type has no entry in _colorDict.
  		aColor = System.Drawing.Color.FromArgb(0, 0, 1);
  	}
  
  	using (Database pDb = bBTR.Database)
  	{
  		Vector3d normal = Vector3d.ZAxis;
  
  		// Both the surface and its openings go on the surface's component layer; openings only
  		// take their colour from their own type.
  		ObjectId layerId = GetLayer(aSurface.ComponentType);
  		// normal receives the Normal of the last region created. A failed surface returns here,
  		// and its openings are not drawn.
  		if (!AddSurface(bBTR, aSurface, isLine, aColor, System.Drawing.Color.White, layerId, ref normal))
  			return;
  		if (isOpen)
  		{
  			foreach (Opening aOpening in aSurface.Openings)
  			{
  				if (_colorDict.ContainsKey(ConvertToComponentTypes(aOpening.OpeningType)))
  				{
  					aColor = _colorDict[ConvertToComponentTypes(aOpening.OpeningType)];
  				}
  				else
  				{
  					aColor = System.Drawing.Color.Gray;
  				}
  				// Tessellated loops exist for openings only when SetTesselatedPolyLoop ran for the
  				// parent surface, which happens when the surface's full region fails. Otherwise
  				// the opening's full loop is used.
  				if (aOpening.IsTesselated && aOpening.TesselatedPolyLoopList.Count > 0)
  				{
  					foreach (List<AlriDex.Geometory.CartesianPoint> polyLoop in aOpening.TesselatedPolyLoopList)
  					{
  						if (polyLoop != null && 2 < polyLoop.Count)
  						{
  							AddSurfaceOpening(bBTR, isLine, aColor, pDb, normal, aOpening, polyLoop, layerId);
  						}
  					}
  				}
  				else
  				{
  					AddSurfaceOpening(bBTR, isLine, aColor, pDb, normal, aOpening, aOpening.PolyLoop.CartesianPoints, layerId);
  				}
  			}
  		}
  	}
  }
  /// <summary>
  /// 開口部を追加する
  /// </summary>
  /// <param name="bBTR"></param>
  /// <param name="isLine"></param>
  /// <param name="aColor"></param>
  /// <param name="pDb"></param>
  /// <param name="normal"></param>
  /// <param name="aOpening"></param>
  /// <param name="aOpeningPolyLoop"></param>
  /// <param name="layerId"></param>
  private void AddSurfaceOpening(BlockTableRecord bBTR, bool isLine, System.Drawing.Color aColor, Database pDb, Vector3d normal, Opening aOpening, List<AlriDex.Geometory.CartesianPoint> aOpeningPolyLoop, ObjectId layerId)
  {
  	// Draws each opening twice, moved 1 unit along +normal and then -normal, so it shows on both
  	// sides of the surface region.
  	for (int cnt = 0; cnt < 2; cnt++)
  	{
  		using (Polyline3d pline = new Polyline3d())
  		{
  			// The outline polyline is appended and mapped only in line mode; otherwise it is just
  			// disposed by the using block.
  			if (isLine)
  			{
  				pline.SetDatabaseDefaults(pDb);
  				pline.Color = Teigha.Colors.Color.FromColor(aColor);
  				pline.Transparency = new Transparency(aColor.A);
  				pline.LayerId = layerId;
  				_objectDic.Add(bBTR.AppendEntity(pline), aOpening.Id);
  			}
  			// The outline always follows the opening's full PolyLoop, even when the mesh below
  			// uses one triangle of it.
  			foreach (AlriDex.Geometory.CartesianPoint vertex in aOpening.PolyLoop.CartesianPoints)
  			{
  				using (PolylineVertex3d v3d = new PolylineVertex3d())
  				{
  					v3d.SetDatabaseDefaults(pDb);
  					pline.AppendVertex(v3d);
  					// Model coordinates are multiplied by 1000, so a point at 2.5 is drawn at
  					// 2500.
  					v3d.Position = new Point3d(vertex.X * 1000, vertex.Y * 1000, vertex.Z * 1000);
  					if (cnt == 0)
  					{
  						v3d.Position += 1.0 * normal;
  					}
  					else
  					{
  						v3d.Position += 1.0 * -normal;
  					}
  
  				}
  			}
  			pline.Closed = true;
  
  			using (PolyFaceMesh pMesh = new PolyFaceMesh())
  			{
  				pMesh.SetDatabaseDefaults(pDb);
  				pMesh.Color = Teigha.Colors.Color.FromColor(aColor);
  				pMesh.Transparency = new Transparency(aColor.A);
  				pMesh.LayerId = layerId;
  				_objectDic.Add(bBTR.AppendEntity(pMesh), aOpening.Id);
  
  				short addIndex = 0;
  				foreach (AlriDex.Geometory.CartesianPoint vertex in aOpeningPolyLoop)
  				{
  					Point3d point = new Point3d(vertex.X * 1000, vertex.Y * 1000, vertex.Z * 1000);
  					if (cnt == 0)
  					{
  						point += 1.0 * normal;
  					}
  					else
  					{
  						point += 1.0 * -normal;
  					}
  					AppendPfMeshVertex(pMesh, point.X, point.Y, point.Z);
  					addIndex++;
  				}
  				// A three-point loop becomes a triangle face (fourth index 0). Otherwise the face
  				// is built from the first four vertices only.
  				if (addIndex == 3)
  				{
  					AppendFaceRecord(pMesh, 1, 2, 3, 0, aColor);
  				}
  				else
  				{
  					AppendFaceRecord(pMesh, 1, 2, 3, 4, aColor);
  				}
  
  
  			}
  		}
  	}
  }
  /// <summary>
  /// 表面を追加
  /// </summary>
  /// <param name="bBTR"></param>
  /// <param name="aSurface"></param>
  /// <param name="isLine"></param>
  /// <param name="aColor"></param>
  /// <param name="lineColor"></param>
  /// <param name="layerId"></param>
  /// <param name="normal"></param>
  /// <returns></returns>
  private bool AddSurface(BlockTableRecord bBTR, Surface aSurface, bool isLine, System.Drawing.Color aColor, System.Drawing.Color lineColor, ObjectId layerId, ref Vector3d normal)
  {
  	// Draws the optional outline, then tries one region for the whole loop, and falls back to one
  	// region per triangle.
  	bool addSurfaceRegionSuccess = false;
  	errorInfo = SALER3DViewerWindow.ErrorInfo.None;
  	using (Database pDb = bBTR.Database)
  	{
  		Polyline3d pline = null;
  
  		if (isLine)
  		{
  			pline = new Polyline3d();
  			pline.SetDatabaseDefaults(pDb);
  			pline.Color = Teigha.Colors.Color.FromColor(aColor);
  			pline.Transparency = new Transparency(aColor.A);
  			pline.LayerId = layerId;
  			// The outline is mapped to the surface Id as soon as it is appended; its vertices are
  			// added afterwards.
  			_objectDic.Add(bBTR.AppendEntity(pline), aSurface.Id);
  			foreach (AlriDex.Geometory.CartesianPoint vertex in aSurface.PolyLoop.CartesianPoints)
  			{
  				using (PolylineVertex3d v3d = new PolylineVertex3d())
  				{
  					v3d.SetDatabaseDefaults(pDb);
  					pline.AppendVertex(v3d);
  					v3d.Position = new Point3d(vertex.X * 1000, vertex.Y * 1000, vertex.Z * 1000);
  				}
  			}
  			pline.Closed = true;
  		}
  
  		addSurfaceRegionSuccess = AddSurfaceRegion(bBTR, aSurface.Id, aSurface.PolyLoop.CartesianPoints, ref aColor, layerId, ref normal, pDb);
  
  		if (!addSurfaceRegionSuccess)
  		{
  			// Triangulates the surface and its openings and stores the results on those model
  			// objects.
  			SetTesselatedPolyLoop(aSurface);
  			if (aSurface.IsTesselated && aSurface.TesselatedPolyLoopList.Count > 0)
  			{
  				foreach (List<AlriDex.Geometory.CartesianPoint> polyLoop in aSurface.TesselatedPolyLoopList)
  				{
  					if (polyLoop != null && 2 < polyLoop.Count)
  					{
  						// The returned flag reflects only the last triangle processed.
  						addSurfaceRegionSuccess = AddSurfaceRegion(bBTR, aSurface.Id, polyLoop, ref aColor, layerId, ref normal, pDb);
  					}
  				}
  			}
  		}
  		// An error is recorded only if drawing failed and some step set errorInfo. A loop skipped
  		// for its point count, or one whose plane could not be prepared, fails without an entry.
  		if (!addSurfaceRegionSuccess && errorInfo != SALER3DViewerWindow.ErrorInfo.None)
  		{
  			if (!ErrorIdDic.ContainsKey(aSurface.Id))
  			{
  				ErrorIdDic.Add(aSurface.Id, errorInfo);
  			}
  		}
  		// Only the managed wrapper is disposed here; the outline has already been appended to
  		// bBTR.
  		if (pline != null)
  		{
  			pline.Dispose();
  			pline = null;
  		}
  	}
  	return addSurfaceRegionSuccess;
  }
  /// <summary>
  /// サーフェイスのリージョンを表示する
  /// </summary>
  /// <param name="bBTR"></param>
  /// <param name="pDb"></param>
  /// <param name="polyLoop"></param>
  /// <param name="layerId"></param>
  /// <param name="normal"></param>
  /// <param name="aColor"></param>
  /// <returns></returns>
  private bool AddSurfaceRegion(BlockTableRecord bBTR, string surfaceId, List<AlriDex.Geometory.CartesianPoint> polyLoop, ref System.Drawing.Color aColor, ObjectId layerId, ref Vector3d normal, Database pDb)
  {
  	bool result = false;
  	// A temporary closed polyline that is never appended; it only serves as input to
  	// Region.CreateFromCurves.
  	using (Polyline3d pline = new Polyline3d())
  	{
  		foreach (AlriDex.Geometory.CartesianPoint vertex in polyLoop)
  		{
  			using (PolylineVertex3d v3d = new PolylineVertex3d())
  			{
  				pline.AppendVertex(v3d);
  				v3d.Position = new Point3d(vertex.X * 1000, vertex.Y * 1000, vertex.Z * 1000);
  			}
  		}
  		pline.Closed = true;
  		DBObjectCollection dcol = new DBObjectCollection();
  		dcol.Add(pline);
  		try
  		{
  			using (DBObjectCollection regions = Teigha.DatabaseServices.Region.CreateFromCurves(dcol))
  			{
  				foreach (Teigha.DatabaseServices.Region rg in regions)
  				{
  					rg.SetDatabaseDefaults(pDb);
  					rg.Color = Teigha.Colors.Color.FromColor(aColor);
  					rg.Transparency = new Transparency(aColor.A);
  					rg.LayerId = layerId;
  					// Each region is appended and mapped to the surface Id. normal is overwritten
  					// each time, so the last region's normal is kept.
  					_objectDic.Add(bBTR.AppendEntity(rg), surfaceId);
  					normal = rg.Normal;
  					rg.Dispose();
  				}
  				// The result is true even when CreateFromCurves returns no regions.
  				result = true;
  			}
  		}
  		catch
  		{
  			// Keeps any earlier error and records NotCreateRegion only when none is set yet.
  			if (errorInfo == SALER3DViewerWindow.ErrorInfo.None)
  			{
  				errorInfo = SALER3DViewerWindow.ErrorInfo.NotCreateRegion;
  			}
  			result = false;
  		}
  	}
  	return result;
  }
  /// <summary>
  /// 開口部の要素演算子をサーフェイスに変換する
  /// </summary>
  /// <param name="type"></param>
  /// <returns></returns>
  private ComponentTypes ConvertToComponentTypes(Opening.OpeningTypes type)
  {
  	// The listed opening types map to EWL, except 床下換気口, which maps to BFW.
  	switch (type)
  	{
  		case Opening.OpeningTypes.開口:
  			return ComponentTypes.EWL;
  		case Opening.OpeningTypes.建具:
  			return ComponentTypes.EWL;
  		case Opening.OpeningTypes.床下換気口:
  			return ComponentTypes.BFW;
  		case Opening.OpeningTypes.町象替気口:
  			return ComponentTypes.EWL;
  		case Opening.OpeningTypes.給気口:
  			return ComponentTypes.EWL;
  		default:
  			break;
  	}
  	// Any other type falls back to FDN.
  	return ComponentTypes.FDN;
  }
  /// <summary>
  /// サーフェイスの多角形を三角分割する
  /// </summary>
  /// <param name="aSurface"></param>
  /// <returns></returns>
  private Surface SetTesselatedPolyLoop(AlriDex.SurfaceModel.Surface aSurface)
  {
  	List<List<AlriDex.Geometory.CartesianPoint>> tesselatedPolyLoopList = new List<List<AlriDex.Geometory.CartesianPoint>>();
  	// Overwrites IsTesselated and TesselatedPolyLoopList on the surface, and on each of its
  	// openings through the loop below.
  	aSurface.IsTesselated = GetTesselatedPolyLoop(aSurface.PolyLoop, ref tesselatedPolyLoopList);
  	aSurface.TesselatedPolyLoopList = tesselatedPolyLoopList;
  
  
  	foreach (AlriDex.SurfaceModel.Opening aOpening in aSurface.Openings)
  	{
  		SetTesselatedPolyLoopOpenings(aOpening);
  	}
  
  	return aSurface;
  }
  /// <summary>
  /// 開口部の多角形を三角分割する
  /// </summary>
  /// <param name="opening"></param>
  /// <returns></returns>
  private Opening SetTesselatedPolyLoopOpenings(AlriDex.SurfaceModel.Opening opening)
  {
  	List<List<AlriDex.Geometory.CartesianPoint>> tesselatedPolyLoopList = new List<List<AlriDex.Geometory.CartesianPoint>>();
  	opening.IsTesselated = GetTesselatedPolyLoop(opening.PolyLoop, ref tesselatedPolyLoopList);
  	opening.TesselatedPolyLoopList = tesselatedPolyLoopList;
  
  	return opening;
  }
  /// <summary>
  /// 多角形を三角分割する
  /// </summary>
  /// <param name="polyLoop"></param>
  /// <param name="tesselatedPolyLoopList">三角分割した結果</param>
  /// <returns></returns>
  private bool GetTesselatedPolyLoop(AlriDex.Geometory.PolyLoop polyLoop, ref List<List<AlriDex.Geometory.CartesianPoint>> tesselatedPolyLoopList)
  {
  	bool isComlete = false;
  	if (polyLoop.CartesianPoints.Count < 4 || 100 < polyLoop.CartesianPoints.Count)
  	{
  		//三角形やさらに三角分割しなくてよし、または、複雑すぎるものは処理を対象外とする
  		return isComlete;
  	}
  	Poly2Tri.Polygon polygon = null;
  	bool isFirst = true;
  	AlriDex.Geometory.CartesianPoint beforePoint = null;
  	AlriDex.Geometory.CartesianPoint before = new AlriDex.Geometory.CartesianPoint();
  	List<AlriDex.Geometory.CartesianPoint> setPointList = new List<AlriDex.Geometory.CartesianPoint>();
  	// If the plane cannot be prepared, the method returns false without setting errorInfo.
  	if (polyLoop.PreparePlaneInfo())
  	{
  		for (int index = 0; index <= polyLoop.CartesianPoints.Count - 1; index++)
  		{
  			AlriDex.Geometory.CartesianPoint aPoint = polyLoop.CartesianPoints[index];
  			// The point is moved into the loop's plane coordinates so that Poly2Tri can work in
  			// 2D.
  			AlriDex.Geometory.CartesianPoint point = polyLoop.TransformCoordinates(aPoint);
  
  
  			if (isFirst)
  			{
  				beforePoint = aPoint;
  				setPointList.Add(new AlriDex.Geometory.CartesianPoint(point));
  				isFirst = false;
  			}
  			else
  			{
  				// Consecutive repeated points are dropped. The comparison uses the original
  				// coordinates, but the stored point is the transformed one.
  				if (!(Geometory.BasicTool.EQ(Convert.ToDouble(before.X), Convert.ToDouble(aPoint.X)) && Geometory.BasicTool.EQ(Convert.ToDouble(before.Y), Convert.ToDouble(aPoint.Y)) && Geometory.BasicTool.EQ(Convert.ToDouble(before.Z), Convert.ToDouble(aPoint.Z))))
  				{
  					setPointList.Add(new AlriDex.Geometory.CartesianPoint(point));
  				}
  			}
  			before = aPoint;
  		}
  		// When the loop repeats its first point at the end, the last kept point is removed so the
  		// polygon is not closed twice.
  		if (1 < polyLoop.CartesianPoints.Count && polyLoop.CartesianPoints[polyLoop.CartesianPoints.Count - 1] == beforePoint)
  		{
  			setPointList.RemoveAt(setPointList.Count - 1);
  		}
  
  
  		bool isRemoveCheck = false;
  		List<string> removeList = new List<string>();
  		for (int index = 0; index < setPointList.Count; index++)
  		{
  			string aPointStr = setPointList[index].ToString();
  			// Any remaining duplicate point, compared by its ToString text, rejects the whole loop
  			// with NotTriangulate.
  			if (!removeList.Contains(aPointStr))
  			{
  				removeList.Add(aPointStr);
  			}
  			else
  			{
  				isRemoveCheck = true;
  				break;
  			}
  		}
  
  		if (!isRemoveCheck)
  		{
  			List<PolygonPoint> polyPoints = new List<PolygonPoint>();
  			foreach (var item in setPointList)
  			{
  				// Only X and Y are passed on; after the transform the loop lies in its own plane.
  				polyPoints.Add(new PolygonPoint(item.X, item.Y));
  			}
  
  			polygon = new Poly2Tri.Polygon(polyPoints);
  
  			try
  			{
  				P2T.Triangulate(polygon);
  				foreach (var item in polygon.Triangles)
  				{
  					List<AlriDex.Geometory.CartesianPoint> triangulatePoints = new List<AlriDex.Geometory.CartesianPoint>();
  					foreach (var point in item.Points)
  					{
  						// Triangle corners return at Z 0 and are mapped back to model coordinates
  						// by the inverse transform. A four-point square, for example, yields two
  						// triangles.
  						AlriDex.Geometory.CartesianPoint newPoint = new AlriDex.Geometory.CartesianPoint(point.X, point.Y, 0);
  						AlriDex.Geometory.CartesianPoint inversePoint = polyLoop.InverseTransformCoordinates(newPoint);
  						triangulatePoints.Add(new AlriDex.Geometory.CartesianPoint(inversePoint));
  					}
  					tesselatedPolyLoopList.Add(triangulatePoints);
  				}
  				isComlete = true;
  			}
  			catch
  			{
  				isComlete = false;
  				// The list is cleared on failure so that no partial triangles remain on the
  				// surface or opening.
  				tesselatedPolyLoopList.Clear();
  				errorInfo = SALER3DViewerWindow.ErrorInfo.NotTriangulate;
  			}
  		}
  		else
  		{
  			isComlete = false;
  			tesselatedPolyLoopList.Clear();
  			errorInfo = SALER3DViewerWindow.ErrorInfo.NotTriangulate;
  		}
  	}
  	return isComlete;
  }
  
  }
