using System.Runtime.Serialization;
using System.Windows.Media.Media3D;

namespace AlriDex.ThreeDViewer.SALFR.TelneLin.Model
{
	[DataContract]
	/// <summary>
	/// カメラ位置などのビュー情報を格納するクラス
	/// </summary>
	public class ViewParameters
	{
		/// <summary>
		/// カメラ位置X
		/// </summary>
		[DataMember]
		public double ViewPositionX { get; set; }

		/// <summary>
		/// カメラ位置Y
		/// </summary>
		[DataMember]
		public double ViewPositionY { get; set; }

		/// <summary>
		/// カメラ位置Z
		/// </summary>
		[DataMember]
		public double ViewPositionZ { get; set; }

		/// <summary>
		/// カメラ注視点X
		/// </summary>
		[DataMember]
		public double ViewTargetX { get; set; }

		/// <summary>
		/// カメラ注視点Y
		/// </summary>
		[DataMember]
		public double ViewTargetY { get; set; }

		/// <summary>
		/// カメラ注視点Z
		/// </summary>
		[DataMember]
		public double ViewTargetZ { get; set; }

		/// <summary>
		/// カメラ上方向ベクトルX
		/// </summary>
		[DataMember]
		public double ViewUpVectorX { get; set; }

		/// <summary>
		/// カメラ上方向ベクトルY
		/// </summary>
		[DataMember]
		public double ViewUpVectorY { get; set; }

		/// <summary>
		/// カメラ上方向ベクトルZ
		/// </summary>
		[DataMember]
		public double ViewUpVectorZ { get; set; }

		/// <summary>
		/// ビューポート幅
		/// </summary>
		[DataMember]
		public double ViewFieldWidth { get; set; }

		/// <summary>
		/// ビューポート高さ
		/// </summary>
		[DataMember]
		public double ViewFieldHeight { get; set; }

		/// <summary>
		/// 透視投影モードが有効かどうか
		/// </summary>
		[DataMember]
		public bool IsPerspective { get; set; }

		/// <summary>
		/// 選択フロアId
		/// </summary>
		[DataMember]
		public string selectedLevelId { get; set; }

		/// <summary>
		/// 選択空間Id
		/// </summary>
		[DataMember]
		public string selectedSpaceId { get; set; }

		/// <summary>
		/// 上面表示 true / false
		/// </summary>
		[DataMember]
		public bool isShowUpperSurface { get; set; }

		/// <summary>
		/// 下面表示 true / false
		/// </summary>
		[DataMember]
		public bool isShowLowerSurface { get; set; }

		/// <summary>
		/// 廻縁画表示 true / false
		/// </summary>
		[DataMember]
		public bool isShowPelimeterSurface { get; set; }

		/// <summary>
		/// 3D、2D表示 ture / false
		/// </summary>
		[DataMember]
		public bool isThreeD { get; set; }

		public ViewParameters()
		{
		}
	}
}
