/*
 * Derives a fixed set of asset paths from a face name at construction, and looks entries up by
 * face name in the shared list held on Core.App.core.
 */
namespace Jalriren.VO {
	public class JobImageMastersVO {
		string _face_name;
		public string face_name {
			get{ return _face_name; }
		}

		string _chip_path;
		public string chip_path {
			get{ return _chip_path; }
		}

		string _face_icon_image_path;
		public string face_icon_image_path {
			get{ return _face_icon_image_path; }
		}
		
		string _face_cutin_image_path;
		public string face_cutin_image_path {
			get{ return _face_cutin_image_path; }
		}

		string _face_paper_image_path;
		public string face_paper_image_path {
			get{ return _face_paper_image_path; }
		}

		string _face_summon_image_path;
		public string face_summon_image_path {
			get{ return _face_summon_image_path; }
		}

		string _face_scene_image_path;
		public string face_scene_image_path {
			get{ return _face_scene_image_path; }
		}

		string _face_head_image_path;
		public string face_head_image_path {
			get{ return _face_head_image_path; }
		}

		/// <summary>
		/// Every path follows one pattern; with face name abc the icon path becomes
		/// /assets/face/icon/c_abc_0001.png, the chip path ends in .swf and the scene path in
		/// .cpng. Paths are set once here and exposed only through getters.
		/// </summary>
		public JobImageMastersVO( string a_face_name ) {
			_face_name = a_face_name;
			_chip_path = "/assets/char_chip/c_"+a_face_name+"_0001.swf";
			_face_icon_image_path = "/assets/face/icon/c_"+a_face_name+"_0001.png";
			_face_cutin_image_path = "/assets/face/cutin/c_"+a_face_name+"_0001.png";
			_face_paper_image_path = "/assets/face/paper/c_"+a_face_name+"_0001.png";
			_face_summon_image_path = "/assets/face/summon/c_"+a_face_name+"_0001.png";
			_face_scene_image_path = "/assets/face/scene/c_"+a_face_name+"_0001.cpng";
			_face_head_image_path = "/assets/face/head/c_"+a_face_name+"_0001.png";
		}

		/// <summary>
		/// Scans jobImageMasters in order and returns the first entry whose face name matches
		/// exactly, or null when none does.
		/// </summary>
		public static JobImageMastersVO FindBy( string face_name ) {
			foreach( var vo in Core.App.core.jobImageMasters ){
				if( vo.face_name == face_name ) {
					return vo;
				}
			}
			return null;
		}
	}
}
