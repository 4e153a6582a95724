/*
 * Keeps a static table of per-item tuning loaded from an asset package, and works out the local
 * player's item counts from player properties stored under a prefixed key. Init subscribes to
 * asset updates and starts the first download. Each later update for the same package reloads the
 * table. GetCount needs Init, loaded tuning and an online local player, or it returns the default.
 * For recharging items it adds whole recharge periods since the stored last-update time, then
 * clamps by the recharge cap, the minimum and the upgraded maximum. Reward lists in MessagePack
 * form are also turned into text lines.
 */
using System;
using System.Collections.Generic;
using MsgPack;
using UnityEngine;
using Playground.App;

namespace Playground.Extension
{
	public class Inventory
	{
		public delegate void InventoryInited (Error err);
		/// <summary>
		/// A rechargeRate of zero or below means the item does not recharge. A min or max of zero
		/// or below turns off that clamp in GetCount.
		/// </summary>
		public struct ItemTuning
		{
			public float rechargeRate;
			public long min;
			public long max;
			public long rechargeMax;
		}

		public static bool hasData	{ get; private set; }

		public static string PremiumCurrencyName
		{
			get	{ return premium_currency; }
			set	{ premium_currency = value; }
		}
		public static string PackageName
		{
			get	{ return sPackageName; }
			set	{ sPackageName = value; }
		}
		public static string AssetName
		{
			get	{ return sAssetName; }
			set	{ sAssetName = value; }
		}

		public static string sPackageName = "inventory";
		public static string sAssetName = "items";
		public static string premium_currency = "premium_currency";

		static string prefix = "inv_";
		static string psLastUpdated = "_lu";
		static string psUpgradeMax = "_um";
		static string psRechargeUpgrade = "_ru";
		/// <summary>
		/// Stops a second Init from subscribing twice. Destroy clears it so Init can run again.
		/// </summary>
		static bool inited = false;

		/// <summary>
		/// Replaced as a whole on each successful download, not merged.
		/// </summary>
		static Dictionary<string, ItemTuning> items = new Dictionary<string, ItemTuning>();

		public static void Init (InventoryInited callback=null)
		{
			if (!inited)
			{
				inited = true;
				Manager.OnAssetUpdate += HandlePackageUpdated;
				DownloadPackage(callback);
			}
		}

		public static void Destroy()
		{
			Manager.OnAssetUpdate -= HandlePackageUpdated;
			hasData = false;
			items.Clear();
			inited = false;
		}

		public static long GetCount (string itemId, long defaultValue = 0L)
		{
			if (!inited)
			{
				Debug.LogWarning("Attempting to Get Inventory without running Init. " + itemId);
				return defaultValue;
			}
			if (!hasData)
			{
				Debug.LogWarning("Attempting to Get Inventory without having tuning data. " + itemId);
				return defaultValue;
			}
			if (!Manager.IsOnline || Manager.LocalPlayer == null)
			{
				Debug.LogWarning("Attempting to access inventory (" + itemId + ") without having a connection to Playground.");
				return defaultValue;
			}

			// Premium currency skips the property store and tuning and is read from the player's
			// Meta.
			if (premium_currency == itemId)
			{
				return Manager.LocalPlayer.Meta;
			}

			string pKey = prefix + itemId;
			long value = Manager.LocalPlayer.Property(pKey, defaultValue);
			if (Recharges(itemId))
			{
				ItemTuning tuning = items[itemId];
				long now = Manager.ServerNowUtc;
				// A missing last-update property defaults to now, so no recharge is counted.
				long lastUpdate = Manager.LocalPlayer.Property(pKey + psLastUpdated, now);
				// Example: with rechargeRate 300 and 1000 elapsed, floor(3.33) gives 3 units.
				long recharge = (long) MathUtils.Floor((now - lastUpdate)/tuning.rechargeRate);
				int rRequirement = GetRechargeMax(itemId);

				// Example: value 2, recharge 3, cap 4 gives 4. With a cap of 0 or no full period
				// elapsed, the stored value stays.
				if (rRequirement > 0 && recharge > 0)
				{
					value = MathUtils.Min(value + recharge, rRequirement);
				}
				if (tuning.min > 0)
				{
					value = MathUtils.Max(value, tuning.min);
				}
				if (tuning.max > 0)
				{
					// The clamp uses the base max plus the upgrade, but only when the base max is
					// positive.
					value = MathUtils.Min(value, GetMaxCapacity(itemId));
				}
			}

			return value;
		}

		// is item recharges
		public static bool Recharges (string itemId)
		{
			return items.ContainsKey(itemId) ? items[itemId].rechargeRate > 0 : false;
		}

		// total possible max capacity
		public static int GetMaxCapacity (string itemId)
		{
			// Returns -1 for an item with no tuning. Otherwise the stored upgrade is added to the
			// base max and the sum is cast to int.
			return items.ContainsKey(itemId) ? (int) (items[itemId].max + Manager.LocalPlayer.Property(prefix + itemId + psUpgradeMax, 0L)) : -1;
		}

		// total possible required recharge to get extra
		public static int GetRechargeMax (string itemId)
		{
			// Same pattern as GetMaxCapacity: the recharge upgrade is added to the base
			// rechargeMax, and -1 means no tuning.
			return items.ContainsKey(itemId) ? (int) (items[itemId].rechargeMax + Manager.LocalPlayer.Property(prefix + itemId + psRechargeUpgrade, 0L)) : -1;
		}

		// server last check
		public static long GetLastUpdate (string itemId)
		{
			// Returns -1 when the player has no last-update property for the item.
			return Manager.LocalPlayer.Property(prefix + itemId + psLastUpdated, -1L);
		}

		public static float GetRechargeRate (string itemId)
		{
			return items.ContainsKey(itemId) ? items[itemId].rechargeRate : 0;
		}

		public static int GetNextRecharge (string itemId)
		{
			if (!Recharges(itemId))
			{
				return 0;
			}
			long lastUpdate = GetLastUpdate(itemId);
			float rechargeRate = GetRechargeRate(itemId);

			// Time left until the next unit: the rate minus what remains of the elapsed time.
			// Example: rate 300, elapsed 1000, remainder 100, result 200.
			return (int) MathUtils.Round(rechargeRate - ((Manager.ServerNowUtc - lastUpdate) % rechargeRate));
		}

		static void HandlePackageUpdated (string packageName)
		{
			// Updates for other packages are ignored. A reload here reports to no callback.
			if (packageName == sPackageName)
			{
				DownloadPackage();
			}
		}

		static void DownloadPackage (InventoryInited callback=null)
		{
			// items
			Assets.Load(sPackageName, err => {
				// On failure the callback hears the error and hasData keeps its previous value.
				if (err == Error.NONE)
				{
					hasData = true;
					// The named asset inside the package is read as a raw stream and deserialized
					// as the whole tuning table.
					items = (Dictionary<string, ItemTuning>) Manager.Driver.Deserialize(Category.APPLICATION, "inventory", Assets.LoadStreamRaw(sPackageName, sAssetName));
					if (callback != null)
					{
						callback(Error.NONE);
					}
				}
				else
				{
					Debug.LogWarning("[Playground] Unable to load inventory items tuning package: " + err);
					if (callback != null)
					{
						callback(err);
					}
				}
			} );
		}

		public static string RewardListToString (MessagePackObject rewards, bool collapse=true)
		{
			return RewardListToString(rewards.AsList(), collapse);
		}

		public static string RewardListToString (IList<MessagePackObject> rewards, bool collapse=true)
		{
			// An empty list gives an empty string in both modes.
			if (rewards.Count <= 0)
			{
				return string.Empty;
			}

			string result = string.Empty;
			if (collapse)
			{
				// Collapse mode sums the counts per id and writes "count id". Example: two entries
				// for "a" with counts 2 and 3 give "5 a".
				Dictionary<string, int> list = new Dictionary<string, int>();
				foreach (MessagePackObject item in rewards)
				{
					var rewardHash = item.AsDictionary();
					var id = rewardHash[ "id" ].AsString();
					var count = rewardHash[ "count" ].AsInt32();
					if (list.ContainsKey(id))
					{
						list[id] += count;
					}
					else
					{
						list.Add(id, count);
					}
				}
				int remaining = list.Count;
				foreach (var e in list)
				{
					result += e.Value + " " + e.Key;
					// A newline goes only between entries, so there is none after the last one.
					if (--remaining > 0)
					{
						result += "\n";
					}
				}
			}
			else
			{
				// Non-collapse mode writes "id count" for each entry, in input order, keeping
				// duplicates.
				int remaining = rewards.Count;
				foreach (MessagePackObject item in rewards)
				{
					var rewardHash = item.AsDictionary();
					result += rewardHash[ "id" ].AsString() + " " + rewardHash[ "count" ].AsInt32();
					if (--remaining > 0)
					{
						result += "\n";
					}
				}
			}
			return result;
		}
	}

}
