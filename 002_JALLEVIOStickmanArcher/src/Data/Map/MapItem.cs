/*
 * Serializable configuration for one map: a list of monsters (BucMonster) and an optional list of
 * obstacles (VatCan). Both are edited in the inspector through Odin attributes that group the
 * fields and hide or show them based on flags such as a fixed toggle, a custom-length choice or a
 * Custom position mode. The nested classes reuse the position and first-move enums declared here.
 * All three Clone methods use MemberwiseClone, so they copy fields one level deep.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using JALLEVIO.StickmanArcher.Model.Character;

namespace JALLEVIO.StickmanArcher.Data.Map
{
	[System.Serializable]
	public class MapItem :  ICloneable 
	{

		/// <summary>
		/// The foldout label for the map-level fields. The nested classes declare their own
		/// name_group, which hides this one inside them.
		/// </summary>
		const string name_group = "Map Config";


		#region VatCanTinhs
		[System.Serializable]
		public class VatCan :ICloneable
		{
			const string name_group = "Item Vat Can";



			public enum TypeVatCan
			{
				A, 

				B
			}



			public enum StateVatCan
			{
				Xoay , 

				DungIm , 
			}


			/// <summary>
			/// The slash paths put each field inside the obstacle foldout, in either its Config box
			/// or its Value box.
			/// </summary>
			[SerializeField, FoldoutGroup(name: name_group), BoxGroup(groupName: name_group + "/Config") , LabelText("Type Vat Can") ] private TypeVatCan typeVatCan;
			[SerializeField, FoldoutGroup(name: name_group), BoxGroup(groupName: name_group + "/Config") , LabelText("State Vat Can") ] private StateVatCan stateVatCan;
			/// <summary>
			/// When true, HideIf hides speed, the custom-length toggle and the first-move direction
			/// from the inspector.
			/// </summary>
			[SerializeField, FoldoutGroup(name: name_group), BoxGroup(groupName: name_group +"/Config") ] private bool vatcan_codinh;

			[SerializeField, FoldoutGroup(name: name_group), BoxGroup(groupName: name_group + "/Value" ) , HideIf("vatcan_codinh")] private float speed;
			/// <summary>
			/// When true, ShowIf reveals distanceTop and distanceBottom.
			/// </summary>
			[SerializeField, FoldoutGroup(name: name_group), BoxGroup(groupName: name_group + "/Config") , HideIf("vatcan_codinh")] private bool customLengthMove;
			[SerializeField , FoldoutGroup(name: name_group), BoxGroup(groupName: name_group + "/Value") , ShowIf("customLengthMove")] private float distanceTop;
			[SerializeField , FoldoutGroup(name: name_group), BoxGroup(groupName: name_group + "/Value") , ShowIf("customLengthMove")] private float distanceBottom;
			[SerializeField , BoxGroup(groupName: name_group + "/Config")] private EnumPositionBuc positionVatCan;
			[SerializeField, FoldoutGroup(name: name_group), BoxGroup(groupName: name_group +"/Config"), HideIf("vatcan_codinh") ] private StartDiChuyen diChuyenLanDau;

			/// <summary>
			/// Shown only when positionVatCan is Custom, and defaults to zero.
			/// </summary>
			[SerializeField , FoldoutGroup(name: name_group), BoxGroup(groupName: name_group + "/Value") , ShowIf(nameof(positionVatCan), EnumPositionBuc.Custom)] private Vector2 custom_position = Vector2.zero;



			public StartDiChuyen DiChuyenLanDau
			{
				get
				{
					return diChuyenLanDau;
				}
				set
				{
					diChuyenLanDau = value;
				}
			}



			public StateVatCan State_VatCan
			{
				get
				{
					return stateVatCan;
				}
				set
				{
					stateVatCan = value;
				}
			}

			public TypeVatCan Type_VatCan
			{
				get
				{
					return typeVatCan;
				}
				set
				{
					typeVatCan = value;
				}
			}

			public bool VatCanCoDinh
			{
				get
				{
					return vatcan_codinh;
				}
				set
				{
					vatcan_codinh = value;
				}
			}

			public float Speed
			{
				get
				{
					return speed;
				}
				set
				{
					speed = value;
				}
			}

			public bool CustomLengthMove
			{
				get
				{
					return customLengthMove;
				}
				set
				{
					customLengthMove = value;
				}
			}
			public float DistanceBottom
			{
				get
				{
					return distanceBottom;
				}
				set
				{
					distanceBottom = value;
				}
			}
			public float DistanceTop
			{
				get
				{
					return distanceTop;
				}
				set
				{
					distanceTop = value;
				}
			}

			public EnumPositionBuc PositionVatCan
			{
				get
				{
					return positionVatCan;
				}
				set
				{
					positionVatCan = value;
				}
			}

			public Vector2 Custom_Position
			{
				get
				{
					return custom_position;
				}
				set
				{
					custom_position = value;
				}
			}

			/// <summary>
			/// Every field is a value type or an enum, so the copy is fully independent of the
			/// source.
			/// </summary>
			public object Clone()
			{
				return this.MemberwiseClone();
			}


		
		}
		#endregion






		#region NPC
		public enum AxisBuc
		{
			Behind,
			Middle, 
			Front,
		}

		public enum EnumPositionBuc
		{

			Random, 

			Custom, 
		}


		public enum StartDiChuyen
		{
			Random, 

			Tren ,

			Duoi ,

			Trai,

			Phai,
		}

		/// <summary>
		/// Chooses which distance pair a monster shows: Axis_Y shows top and bottom, Axis_X shows
		/// left and right, and None shows neither.
		/// </summary>
		public enum CustomLengthMove
		{
			None, Axis_X , Axis_Y 
		}


		[System.Serializable]
		public class BucMonster : ICloneable
		{
			const string name_group = "Items Buc";


			/// <summary>
			/// The dropdown takes its values from GetBaseNameNPC. ValidateInput flags the field in
			/// the inspector while it is null or empty.
			/// </summary>
			[SerializeField , ValueDropdown(nameof(GetBaseNameNPC)) ,  FoldoutGroup(name : name_group),  BoxGroup(groupName: name_group + "/Config" )  ,ValidateInput(nameof(CheckStringEmpty))] private String base_npc;
			[SerializeField , FoldoutGroup(name: name_group) , LabelText("Ground Type")  , BoxGroup(groupName: name_group + "/Config" )] private Constant.GroundNPC groundNpc;



			[SerializeField,BoxGroup(groupName: name_group + "/Config" ), FoldoutGroup(name: name_group)] private Constant.AiType aiType;

			/// <summary>
			/// Hidden when bucCoDinh is true.
			/// </summary>
			[SerializeField  ,  HideIf(nameof(bucCoDinh)) ,  FoldoutGroup(name: name_group), BoxGroup(groupName: name_group + "/Config"  )  , HideIf(nameof(bucCoDinh))] 
			private StartDiChuyen diChuyenLanDau; 


			[SerializeField  ,   FoldoutGroup(name: name_group)   , BoxGroup(groupName: name_group + "/Config" )] private bool bucCoDinh;
			[SerializeField , FoldoutGroup(name: name_group) , BoxGroup(groupName: name_group +"/Config")] private EnumPositionBuc positionBuc;

			[SerializeField , HideIf(nameof(bucCoDinh)) , FoldoutGroup(name: name_group) ,  BoxGroup(groupName: name_group + "/Value")] private float speed;
			[SerializeField , HideIf(nameof(bucCoDinh)) , FoldoutGroup(name: name_group) ,   BoxGroup(groupName: name_group + "/Config")] private CustomLengthMove customLengthMove;
			/// <summary>
			/// A distance field appears only when bucCoDinh is false and customLengthMove matches
			/// its axis, because both HideIf and ShowIf apply.
			/// </summary>
			[SerializeField , HideIf(nameof(bucCoDinh)), FoldoutGroup(name: name_group)  ,  ShowIf(nameof(customLengthMove), CustomLengthMove.Axis_Y )   , BoxGroup(groupName: name_group + "/Value")] private float distanceTop;
			[SerializeField , HideIf(nameof(bucCoDinh)), FoldoutGroup(name: name_group)  ,   ShowIf(nameof(customLengthMove), CustomLengthMove.Axis_Y )  , BoxGroup(groupName: name_group + "/Value")] private float distanceBottom;
			[SerializeField, HideIf(nameof(bucCoDinh)), FoldoutGroup(name: name_group) ,    ShowIf(nameof(customLengthMove), CustomLengthMove.Axis_X)  ,  BoxGroup(groupName: name_group + "/Value")] private float distanceLeft;
			[SerializeField, HideIf(nameof(bucCoDinh)), FoldoutGroup(name: name_group) ,   ShowIf(nameof(customLengthMove), CustomLengthMove.Axis_X)  ,  BoxGroup(groupName: name_group + "/Value")] private float distanceRight;  
			/// <summary>
			/// MinValue(1) clamps the value in the inspector, and a new entry starts at level 1.
			/// </summary>
			[SerializeField , FoldoutGroup(name: name_group) , MinValue(1)  , LabelText("Level NPC") , BoxGroup(groupName:  name_group + "/Config")] private int current_level = 1;
			[SerializeField , ShowIf(nameof(positionBuc), EnumPositionBuc.Custom)  , FoldoutGroup(name: name_group) ,  BoxGroup(groupName: name_group + "/Value")] private Vector2 custom_position = Vector2.zero;

			
			public Constant.GroundNPC GroundNpc
			{
				get
				{
					return groundNpc;
				}
				set
				{
					groundNpc = value;
				}
			}

			public String BaseNPC
			{
				get
				{
					return base_npc;
				}
				set
				{
					base_npc = value;
				}
			}

			public float DistanceBottom
			{
				get
				{
					return distanceBottom;
				}
				set
				{
					distanceBottom = value;
				}
			}

			public float DistanceTop
			{
				get
				{
					return distanceTop;
				}
				set
				{
					distanceTop = value;
				}
			}


			public int CurrentLevel
			{
				get
				{
					return current_level;
				}
				set
				{
					current_level = value;
				}
			}

			public StartDiChuyen DiChuyenLanDau
			{
				get
				{
					return diChuyenLanDau;
				}
				set
				{
					diChuyenLanDau = value;
				}
			}


			
			public bool BucCodinh
			{
				get
				{
					return bucCoDinh;
				}
				set
				{
					bucCoDinh = value;
				}
			}

			public EnumPositionBuc PositionBuc
			{
				get
				{
					return positionBuc;
				}
				set
				{
					positionBuc = value;
				}
			}

			public Vector2 CustomPosition
			{
				get
				{
					return custom_position;
				}
				set
				{
					custom_position = value;
				}
			}

			public float Speed
			{
				get
				{
					return speed;
				}
				set
				{
					speed = value;
				}
			}

			public CustomLengthMove CustomLengthMove
			{
				get
				{
					return customLengthMove;
				}
				set
				{
					customLengthMove = value;
				}
			}

			public float DistanceLeft
			{
				get
				{
					return distanceLeft;
				}
				set
				{
					distanceLeft = value;
				}
			}

			public float DistanceRight
			{
				get
				{
					return distanceRight;
				}
				set
				{
					distanceRight = value;
				}
			}

			public Constant.AiType AiType
			{
				get
				{
					return aiType;
				}
				set
				{
					aiType = value;
				}
			}



			/// <summary>
			/// Shallow copy. The only reference field is the string base_npc, which is immutable,
			/// so sharing it between copies has no effect.
			/// </summary>
			public object Clone()
			{
				return this.MemberwiseClone();
			}



			/// <summary>
			/// Builds a new list on each call: "hades", then names numbered 1 to 5 for three
			/// series, then 1 to 3 for two more, for 22 entries in all.
			/// </summary>
			private static List<string> GetBaseNameNPC()
			{
				List<String> list = new List<String>();

				list.Add("hades");

				for (int i = 1; i <= 5; i++)
				{
					String store = "green_arrow_" +i;

				
					list.Add(store);
				}

				for (int i = 1; i <= 5; i++)
				{
					String store = "harley_quinn_" + i;


					list.Add(store);
				}

				for (int i = 1; i <= 5; i++)
				{
					String store = "batman_" + i;


					list.Add(store);
				}


				for (int i = 1; i <= 3; i++)
				{
					String store = "chitauri_thuong_" + i;

					
					list.Add(store);
				}


				for (int i = 1; i <= 3; i++)
				{
					String store = "chitauri_sung_" + i;


					list.Add(store);
				}


				return list;
			}


			/// <summary>
			/// Odin's ValidateInput treats true as valid, so any non-empty string passes.
			/// </summary>
			private bool CheckStringEmpty(string value)
			{
				return !string.IsNullOrEmpty(value);
			}

		}
		#endregion




		#region Section Config

		[SerializeField , FoldoutGroup(name:name_group)]
		private List<BucMonster> listBuc;

		[SerializeField , FoldoutGroup(name:name_group)] 
		private bool hasVatCan;

		/// <summary>
		/// Shown only while hasVatCan is set. The list stays serialized when the flag is off, so
		/// the flag and the list contents can disagree.
		/// </summary>
		[SerializeField , FoldoutGroup(name:name_group), ShowIf(nameof(hasVatCan) ) ] 
		private List<VatCan> vatcan;





		public bool HasVatCan
		{
			get
			{
				return hasVatCan;
			}
			set
			{
				hasVatCan = value;
			}
		}
		public List<BucMonster> ListBuc
		{
			get
			{
				return this.listBuc;
			}
			set
			{
				this.listBuc = value;
			}
		}


		public List<VatCan> Vat_Can
		{
			get
			{
				return vatcan;
			}
			set
			{
				vatcan = value;
			}
		}


		/// <summary>
		/// Shallow copy: the clone shares the same listBuc and vatcan List instances, so adding,
		/// removing or editing an entry affects both. Each BucMonster and VatCan has its own Clone
		/// for copying entries separately.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}
		#endregion



	}

}
