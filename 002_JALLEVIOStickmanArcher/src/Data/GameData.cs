/*
 * A ScriptableObject listing data entries, each pairing a DataType (game config or map) with a url
 * and a version. These are stored as anti-cheat ObscuredString and ObscuredInt values, and the
 * properties convert them implicitly to plain string and int. ListData has no setter, but it
 * returns the live list, so callers can still edit its contents.
 */
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

namespace JALLEVIO.StickmanArcher.Data
{


	public class GameData : ScriptableObject
	{
		public enum DataType
		{
			GAME_CONFIG, 
			MAP,
		}

		[SerializeField] private List<DataItem> listData;



		public List<DataItem> ListData
		{
			get
			{
				return listData;
			}
		}

		[Serializable]
		public class DataItem
		{
			[FoldoutGroup("$type"), SerializeField] private DataType type;

			[SerializeField] private ObscuredString url;
			[SerializeField] private ObscuredInt version;
		

			public DataType Type
			{
				get
				{
					return type;
				}
				set
				{
					type = value;
				}
			}

			public string Url
			{
				get
				{
					return url;
				}
				set
				{
					url = value;
				}
			}
			public int Version
			{
				get
				{
					return version;
				}
				set
				{
					version = value;
				}
			}
		}
	}
}
