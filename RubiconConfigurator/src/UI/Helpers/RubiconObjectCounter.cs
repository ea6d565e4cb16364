/*
 * Measures one controller's configuration for the quantity named by a CompareCondition: byte size,
 * device, area, node, user, file, script-instruction or address-device counts. Calculate sends
 * each condition to its own counter, and each counter reads the PPKVM collections at the moment of
 * the call. File count and size both go through getFiles, so they see the same set of packs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RubiconConfigurator.UI.Helpers.Extensions;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Models.Objects.SU;
using SolsaRio;
using SolsaRio.Configurations;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using SolsaRio.Interfaces;

namespace RubiconConfigurator.UI.Helpers
{
	internal class RubiconObjectCounter
	{
		public PPKVM Ppkvm { get; set; }

		public RubiconObjectCounter(PPKVM ppkvm)
		{
			Ppkvm = ppkvm;
		}

		public int Calculate(CompareCondition condition)
		{
			switch (condition)
			{
				case CompareCondition.CfgSize:
					return calculateCfgSize();
				case CompareCondition.NetDeviceCount:
					return calculateNetDevices();
				case CompareCondition.Ka2Count:
					return calculateKA2();
				case CompareCondition.AreaCount:
					return calculateAreas();
				case CompareCondition.NodeCount:
					return calculateNodes();
				case CompareCondition.UserCount:
					return calculateUsers();
				case CompareCondition.FileCount:
					return calculateFileCount();
				case CompareCondition.ScriptInstrCount:
					return calculateScriptInstructions();
				case CompareCondition.AUCount:
					return calculateAU();
				// An unlisted condition returns Int32.MaxValue rather than throwing.
				default:
					return Int32.MaxValue;
			}
		}

		private int calculateScriptInstructions()
		{
			// Null scripts count as zero. The other counters read their collections without a null
			// check.
			if (Ppkvm.Scripts == null) return 0;
			return Ppkvm.Scripts.Configs.SelectMany(s => s.Instructions).Count();
		}

		/// <summary>
		/// Address devices on the panel's own two address wires.
		/// </summary>
		private int calculateAU()
		{
			return Ppkvm.AddressWiresVm.Wire1.CFG.AUDevices.Count + Ppkvm.AddressWiresVm.Wire2.CFG.AUDevices.Count;
		}

		private int calculateFileCount()
		{
			return getFiles().Count();
		}

		private int calculateUsers()
		{
			return Ppkvm.Users.Children.Count();
		}

		private int calculateNodes()
		{
			// Counts nodes across all areas, so an area with no TCOs adds nothing.
			return Ppkvm.AreasVm.Configs.SelectMany(a => a.TCOs).Count();
		}

		private int calculateAreas()
		{
			return Ppkvm.AreasVm.Configs.Count();
		}

		private int calculateKA2()
		{
			return Ppkvm.RS485.Children.OfType<KA2VM>().Count();
		}

		private int calculateNetDevices()
		{
			// Sums the RS485 and Ethernet children, so a KA2 is counted here and also by
			// calculateKA2.
			int result = Ppkvm.RS485.Children.Count();
			result += Ppkvm.EthernetVm.Children.Count();
			return result;
		}

		private int calculateCfgSize()
		{
			IEnumerable<IFilepackable> files = getFiles();
			// Packs without data add no bytes to the size but are still counted by
			// calculateFileCount.
			int sum = files.Where(f => f.FileData != null).Sum(f => f.FileData.Length);
			return sum;
		}

		private IEnumerable<IFilepackable> getFiles()
		{
			RubiconConfigInfo configInfo = Ppkvm.GetConfigInfo();

			// эти размеры не считаем в размере, поэтому их убираем
			if (configInfo.WireSettings1.AUDevices.Count == 0) configInfo.WireSettings1 = null;
			if (configInfo.WireSettings2.AUDevices.Count == 0) configInfo.WireSettings2 = null;

			// Null packs are filtered out, so neither the count nor the size includes them.
			return configInfo.GetStuffedFilePacks().Where(f => f != null);
		}
	}
}
