/// <summary>
///  Een sterk getypeerde resourceklasse voor het zoeken naar gelokaliseerde tekenreeksen enz.
/// </summary>
// Deze klasse is automatisch gegenereerd door de klasse StronglyTypedResourceBuilder
// via een hulpprogramma zoals ResGen of Visual Studio.
// Als u een lid wilt toevoegen of verwijderen, bewerkt u het .ResX-bestand en voert u ResGen
// opnieuw uit met de optie /str, of u opnieuw Visual Studio.
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class HardwareMonitorResources
{
	private static global::System.Resources.ResourceManager resourceManager;

	private static global::System.Globalization.CultureInfo resourceCulture;

	/// <summary>
	///  Retourneert de in deze klasse in de cache opgeslagen ResourceManager-instantie die wordt gebruikt.
	/// </summary>
	internal static global::System.Resources.ResourceManager GetResourceManager()
	{
		if (object.ReferenceEquals(resourceManager, null))
		{
			global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BatteryBar.Plugins.HardwareMonitor.n1Dh5E0KUjOwvB_fax.mTbzAIbAv_LmgHc5SI3", typeof(HardwareMonitorResources).Assembly);
			HardwareMonitorResources.resourceManager = temp;
		}

		return HardwareMonitorResources.resourceManager;
	}

	/// <summary>
	///  Overschrijft de huidige threadCurrentUICulture-eigenschap voor alle
	///  toewijzingen van tekenreeks-resources die gebruikmaken van de sterk getypeerde resourceklasse.
	/// </summary>
	internal static global::System.Globalization.CultureInfo GetCulture()
	{
		return HardwareMonitorResources.resourceCulture;
	}

	internal static void SetCulture(global::System.Globalization.CultureInfo value)
	{
		HardwareMonitorResources.resourceCulture = value;
	}

	internal static global::System.Drawing.Bitmap GetExit()
	{
		object obj = HardwareMonitorResources.GetResourceManager().GetObject("exit", HardwareMonitorResources.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetExitLight()
	{
		object obj = HardwareMonitorResources.GetResourceManager().GetObject("exit_light", HardwareMonitorResources.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetHddRemovable()
	{
		object obj = HardwareMonitorResources.GetResourceManager().GetObject("hdd_removable", HardwareMonitorResources.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetHddNetwork()
	{
		object obj = HardwareMonitorResources.GetResourceManager().GetObject("hdd_network", HardwareMonitorResources.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetHddCd()
	{
		object obj = HardwareMonitorResources.GetResourceManager().GetObject("hdd_cd", HardwareMonitorResources.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetHdd()
	{
		object obj = HardwareMonitorResources.GetResourceManager().GetObject("hdd", HardwareMonitorResources.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetHddRamdisk()
	{
		object obj = HardwareMonitorResources.GetResourceManager().GetObject("hdd_ramdisk", HardwareMonitorResources.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetMemory()
	{
		object obj = HardwareMonitorResources.GetResourceManager().GetObject("memory", HardwareMonitorResources.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetRamUsed()
	{
		object obj = HardwareMonitorResources.GetResourceManager().GetObject("ram_used", HardwareMonitorResources.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetMemoryPagefile()
	{
		object obj = HardwareMonitorResources.GetResourceManager().GetObject("memory_pagefile", HardwareMonitorResources.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetMemoryPagefileLight()
	{
		object obj = HardwareMonitorResources.GetResourceManager().GetObject("memory_pagefile_light", HardwareMonitorResources.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetCpu()
	{
		object obj = HardwareMonitorResources.GetResourceManager().GetObject("cpu", HardwareMonitorResources.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetBgTextbox1024_140()
	{
		object obj = HardwareMonitorResources.GetResourceManager().GetObject("bg_textbox1024_140", HardwareMonitorResources.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetComputer()
	{
		object obj = HardwareMonitorResources.GetResourceManager().GetObject("computer", HardwareMonitorResources.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}
}
