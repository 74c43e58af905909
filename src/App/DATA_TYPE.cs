/*
 * Maps each user-data class to a distinct single-bit flag, whose values match those each class
 * passes to ClrNeedUpdateF after loading.
 */
using System.Collections.Generic;
using System;

namespace App
{
	namespace UserData
	{
		public static class DATA_TYPE
		{
			public static readonly Dictionary<Type, uint> UserDataDic = new Dictionary<Type, uint>()
			{
				{ typeof(UDPlayerData),			1u },
				{ typeof(UDCharacterData),		2u },
				{ typeof(UDCardData),			4u },
				{ typeof(UDDeckData),			8u },
				{ typeof(UDMaterialData),		16u },
				{ typeof(UDSupportDeckData),	32u },
			};
		}
	}
}
