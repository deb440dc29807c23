/// <summary>
///  Een sterk getypeerde resourceklasse voor het zoeken naar gelokaliseerde tekenreeksen enz.
/// </summary>
// Deze klasse is automatisch gegenereerd door de klasse StronglyTypedResourceBuilder
// via een hulpprogramma zoals ResGen of Visual Studio.
// Als u een lid wilt toevoegen of verwijderen, bewerkt u het .ResX-bestand en voert u ResGen
// opnieuw uit met de optie /str, of u opnieuw Visual Studio.
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class Resources2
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
			global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BatteryBar.Plugins.HardwareMonitor.n1Dh5E0KUjOwvB_fax.mTbzAIbAv_LmgHc5SI3", typeof(Resources2).Assembly);
			Resources2.resourceManager = temp;
		}

		return Resources2.resourceManager;
	}

	/// <summary>
	///  Overschrijft de huidige threadCurrentUICulture-eigenschap voor alle
	///  toewijzingen van tekenreeks-resources die gebruikmaken van de sterk getypeerde resourceklasse.
	/// </summary>
	internal static global::System.Globalization.CultureInfo GetCulture()
	{
		return Resources2.resourceCulture;
	}

	internal static void SetCulture(global::System.Globalization.CultureInfo value)
	{
		Resources2.resourceCulture = value;
	}

	internal static global::System.Drawing.Bitmap GetBitmap1()
	{
		object obj = Resources2.GetResourceManager().GetObject("exit", Resources2.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetBitmap2()
	{
		object obj = Resources2.GetResourceManager().GetObject("exit_light", Resources2.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetBitmap3()
	{
		object obj = Resources2.GetResourceManager().GetObject("hdd_removable", Resources2.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetBitmap4()
	{
		object obj = Resources2.GetResourceManager().GetObject("hdd_network", Resources2.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetBitmap5()
	{
		object obj = Resources2.GetResourceManager().GetObject("hdd_cd", Resources2.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetBitmap6()
	{
		object obj = Resources2.GetResourceManager().GetObject("hdd", Resources2.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetBitmap7()
	{
		object obj = Resources2.GetResourceManager().GetObject("hdd_ramdisk", Resources2.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetBitmap8()
	{
		object obj = Resources2.GetResourceManager().GetObject("memory", Resources2.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetBitmap9()
	{
		object obj = Resources2.GetResourceManager().GetObject("ram_used", Resources2.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetBitmap10()
	{
		object obj = Resources2.GetResourceManager().GetObject("memory_pagefile", Resources2.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetBitmap11()
	{
		object obj = Resources2.GetResourceManager().GetObject("memory_pagefile_light", Resources2.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetBitmap12()
	{
		object obj = Resources2.GetResourceManager().GetObject("cpu", Resources2.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetBitmap13()
	{
		object obj = Resources2.GetResourceManager().GetObject("bg_textbox1024_140", Resources2.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}

	internal static global::System.Drawing.Bitmap GetBitmap14()
	{
		object obj = Resources2.GetResourceManager().GetObject("computer", Resources2.resourceCulture);
		return ((global::System.Drawing.Bitmap)(obj));
	}
}
