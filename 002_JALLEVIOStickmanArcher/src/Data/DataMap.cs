/*
 * A ScriptableObject asset holding a serialized list of MapItem entries, read and replaced through
 * Maps.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using JALLEVIO.StickmanArcher.Data.Map;



namespace JALLEVIO.StickmanArcher.Data
{
	public class DataMap : ScriptableObject
	{
		[SerializeField] private List<MapItem> dataMap;

		public List<MapItem> Maps
		{
			get
			{
				return dataMap;
			}
			set
			{
				dataMap = value;
			}
		}

	}
}
