/*
 * Two classes live here: a static store for battery time estimates and a dialog that downloads an
 * update. TimeEstimateStore keeps one XmlDocument of TimeEstimate elements, each keyed by Model,
 * ManagementType and an optional BatteryName attribute, plus a cached list of model names used to
 * skip scans for unknown models. ReadEstimate loads the file on first use and deserializes the
 * matching element. SaveEstimate rewrites or appends an element in memory only; SaveDocument
 * writes it to disk, and the shared document and list are guarded by XmlLock through TimedLock.
 * UpdateDownloadForm fetches a file to the temp directory with WebClient, mirrors progress on a
 * bar, raises completed, failed or cancelled events, and starts the downloaded file on success.
 */
using System;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Net;

using BatteryBar.Utilities;
using BatteryBar.Utilities.Batteries;
using BatteryBar.Utilities.Settings;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.XmlSerializers;

#region TimeEstimateStore
/// <summary>
/// This class is used for reading and storing time estimate .XMLs in the local
/// settings directory.
/// </summary>
static class TimeEstimateStore
{
	#region Enumerations
	/// <summary>
	/// Specifies whether a time estimate describes discharging or recharging.
	/// </summary>
	public enum EstimateKind
	{
		/// <summary>
		/// These names are written into and compared with the ManagementType attribute through
		/// ToString("G"), so renaming a member stops stored nodes from matching.
		/// </summary>
		Discharge,
		Recharge
	};
	#endregion

	#region Fields (4)

	/// <summary>
	/// Stores the time estimate .XMLs local directory
	/// </summary>
	private static string localTimeEstimateDirectory;

	/// <summary>
	/// Guards xmlDoc and xmlCurrentModels; every lock in this class is taken on it through
	/// TimedLock.
	/// </summary>
	private static object XmlLock = new object();
	/// <summary>
	/// Null until LoadDocument or CreateEmptyDocument runs; LoadDocument also sets it to null
	/// briefly when the file cannot be read.
	/// </summary>
	private static XmlDocument xmlDoc;

	/// <summary>
	/// Null until the first load, and ReadEstimate treats null as the signal to call LoadDocument.
	/// </summary>
	private static List<string> xmlCurrentModels;

	#endregion Fields

	#region Constructors (1)

	/// <summary>
	/// Static constructor - initializes static class with default values.
	/// </summary>
	static TimeEstimateStore()
	{
		DebugLog.LogMethod(DebugLog.LogLevel.Debug);

		// The stored value is the full path of the one XML file that LoadDocument and SaveDocument
		// use, not a folder.
		SetSettingsPath(Path.Combine(Setting.SettingsPath,
			TimeEstimates.FileName));
	}
	#endregion Constructors

	/// <summary>
	/// The full path to where the time estimate XML files are stored on the client
	/// </summary>
	public static string GetSettingsPath()
	{
		return localTimeEstimateDirectory;
	}

	/// <summary>
	/// Changing the path does not reload anything; only the next LoadDocument or SaveDocument uses
	/// it.
	/// </summary>
	public static void SetSettingsPath(string value)
	{
		localTimeEstimateDirectory = value;
	}

	public static List<string> GetKnownNames()
	{
		using (TimedLock.Lock(XmlLock))
		{
			// The live list itself is returned, so the lock only covers reading the reference, not
			// the caller's later use of it.
			return xmlCurrentModels;
		}
	}

	public static void CreateEmptyDocument()
	{
		DebugLog.LogMethod(DebugLog.LogLevel.Debug);

		using (TimedLock.Lock(XmlLock))
		{
			xmlDoc = new XmlDocument();
			// The document gets an empty root element, and no file is written until SaveDocument
			// is called.
			xmlDoc.LoadXml(@"<TimeEstimateList></TimeEstimateList>");
			xmlCurrentModels = new List<string>(2);
		}
	}

	public static void SaveDocument()
	{
		DebugLog.LogMethod(DebugLog.LogLevel.Debug);
		if (null == xmlDoc)
		{
			return;
		}

		// Up to six attempts are made, with 250 ms between failures, so a persistently locked file
		// costs about 1.5 seconds while XmlLock is held; after the last failure the method returns
		// without logging or throwing.
		int attempts;
		using (TimedLock l = TimedLock.Lock(XmlLock))
		{
			XmlUTFWriter writer = null;
			for (attempts = 0; attempts < 6; ++attempts)
			{
				try
				{
					writer = new XmlUTFWriter(GetSettingsPath(), Encoding.UTF8);
					writer.Formatting = Formatting.Indented;
					xmlDoc.Save(writer);
					break;
				}
				// if we fail to save, wait 0.25 seconds and try again
				catch (Exception ex)
				{
					// For these exception types the writer is closed here and nulled so the
					// finally block does not close it a second time.
					if ((ex is XmlException) ||
						(ex is IOException) ||
						(ex is UnauthorizedAccessException) ||
						(ex is NotSupportedException))
					{
						try
						{
							writer.Close();
							writer = null;
						}
						catch (Exception exCatch)
						{
							DebugLog.LogException(DebugLog.LogLevel.Error, exCatch);
						}

					}
					// The pause follows every failed attempt, whatever the exception type.
					Thread.Sleep(250);
				}
				finally
				{
					if (null != writer)
					{
						writer.Close();
					}
				}
			} //attempts
		}
	}

	/// <summary>
	/// Replaces the in-memory document from disk; a load error is logged and treated like a missing
	/// file, which is recreated empty and saved at once so the file exists afterwards.
	/// </summary>
	public static void LoadDocument()
	{
		DebugLog.LogMethod(DebugLog.LogLevel.Debug);

		using (TimedLock l = TimedLock.Lock(XmlLock))
		{
			xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.Load(GetSettingsPath());
			}
			catch (Exception ex)
			{
				DebugLog.LogException(DebugLog.LogLevel.Critical, ex);
				xmlDoc = null;
			}

			if ((null == xmlDoc) || (!xmlDoc.HasChildNodes))
			{
				DebugLog.Log(DebugLog.LogLevel.Warning, "Generating new XML document");
				CreateEmptyDocument();
				SaveDocument();
			}
		}

		// Runs after XmlLock is released and only adds names, so names already in a non-null list
		// are kept.
		UpdateModelList();
	}

	private static void UpdateModelList()
	{
		using (TimedLock l = TimedLock.Lock(XmlLock))
		{
			if ((null != xmlDoc) && (xmlDoc.HasChildNodes))
			{
				try
				{
					if (null == xmlCurrentModels)
					{
						xmlCurrentModels = new List<string>(xmlDoc.ChildNodes.Count);
					}

					// Model values are decoded with XmlUTFWriter.GetUTFString, and the Contains
					// check is exact and case-sensitive, so "ABC" and "abc" are both listed. An
					// element with attributes but no Model attribute throws here; the catch below
					// logs it and leaves the list partly filled.
					foreach (XmlNode individualModelNode in xmlDoc.GetElementsByTagName("TimeEstimate"))
					{
						// Get all the attributes
						if (individualModelNode.Attributes.Count > 0)
						{
							String ModelValue = XmlUTFWriter.GetUTFString(((XmlAttribute)individualModelNode.Attributes.GetNamedItem("Model")).Value);
							if (!xmlCurrentModels.Contains(ModelValue))
							{
								DebugLog.Log(DebugLog.LogLevel.Info, "Resolved model: " + ModelValue);
								xmlCurrentModels.Add(ModelValue);
							}
						}
					}
				}
				catch (Exception ex)
				{
					DebugLog.LogException(DebugLog.LogLevel.Critical, ex);
				}

				return;
			} //if != null and HasChildNodes
			else
			{
				// If the xmlDocument was null or has no children (no time estimates on read)
				xmlCurrentModels.Clear();
				return;
			}
		}
	}

	/// <summary>
	/// Always returns a non-null estimate, falling back to a fresh default when no node matches. A
	/// node matches when its decoded Model equals battery and its ManagementType equals the kind
	/// name, both ignoring case, and when either info has a name equal to BatteryName ignoring
	/// case, or info has no name and the node's BatteryName is missing or empty. Example: battery
	/// "ABC", Recharge, info.Name "BAT0" matches Model="ABC" ManagementType="Recharge"
	/// BatteryName="bat0", but not a node without BatteryName.
	/// </summary>
	public static TimeEstimate ReadEstimate(string battery,
		EstimateKind type, ItemIdentity info)
	{
		DebugLog.LogMethod(DebugLog.LogLevel.Debug);
		DebugLog.Log(DebugLog.LogLevel.Info, "Using battery '{0}'", battery);

		TimeEstimate retEstimate;
		if (type == EstimateKind.Discharge)
		{
			retEstimate = new DischargeTimeEstimate();
		}
		else
		{
			retEstimate = new RechargeTimeEstimate();
		}

		string batteryName = null;

		//Find name of battery with a vaid info reference
		if (info != null)
		{
			if (!string.IsNullOrEmpty(info.Name))
			{
				batteryName = info.Name;
			}
		}

		// The first call loads the document and fills the model list.
		if (GetKnownNames() == null)
		{
			// This will load the document and fill the model list
			LoadDocument();
		}

		using (TimedLock l = TimedLock.Lock(XmlLock))
		{
			/* Double check the list contains our models first to avoid failing the node find operation */
			if ((null != xmlCurrentModels) && (xmlCurrentModels.Contains(battery)))
			{
				try
				{
					foreach (XmlNode individualModelNode in xmlDoc.GetElementsByTagName("TimeEstimate"))
					{
						// Get all the attributes
						if (individualModelNode.Attributes.Count > 0)
						{
							// Check each important attribute for this node
							XmlAttribute ModelNode = ((XmlAttribute)individualModelNode.Attributes.GetNamedItem("Model"));
							XmlAttribute ManagementTypeNode = ((XmlAttribute)individualModelNode.Attributes.GetNamedItem("ManagementType"));
							XmlAttribute BatteryIdNode = ((XmlAttribute)individualModelNode.Attributes.GetNamedItem("BatteryName"));
							// If this node has the same Model and ManagementType
							if (XmlUTFWriter.GetUTFString(ModelNode.Value).ToLower() == battery.ToLower()
								&&
								ManagementTypeNode.Value.ToLower() == type.ToString("G").ToLower())
							{
								if ((!string.IsNullOrEmpty(batteryName) && BatteryIdNode != null &&
									string.Compare(BatteryIdNode.Value, batteryName, true) == 0) ||
									(string.IsNullOrEmpty(batteryName) && (BatteryIdNode == null || string.IsNullOrEmpty(BatteryIdNode.Value))))
								{
									// This should have the estimates
									XmlSerializer valueSerializer = null;
									if (type == EstimateKind.Discharge)
									{
										valueSerializer = new DischargeTimeEstimateSerializer();
									}
									else
									{
										valueSerializer = new RechargeTimeEstimateSerializer();
									}

									using (StringReader reader = new StringReader(individualModelNode.InnerXml))
									{
										// A matching node with empty inner XML is passed over and
										// the scan continues; the first non-empty match ends the
										// scan whether or not it deserializes.
										if (individualModelNode.InnerXml.Length > 0)
										{
											try
											{
												retEstimate = ((TimeEstimate)(valueSerializer.Deserialize(reader)));
												break;
											}
											catch (InvalidOperationException ex)
											{
												// The default estimate created above is kept when
												// the stored XML cannot be deserialized.
												DebugLog.LogException(DebugLog.LogLevel.Error, ex);
												break;
											}
										}
									}
								}
							}
						}
					} //foreachXmlNode
				}
				catch (Exception ex)
				{
					// Any other failure, such as a node lacking ManagementType, resets the result
					// to a fresh default of the requested kind.
					DebugLog.LogException(DebugLog.LogLevel.Error, ex);
					if (type == EstimateKind.Discharge)
					{
						retEstimate = new DischargeTimeEstimate();
					}
					else
					{
						retEstimate = new RechargeTimeEstimate();
					}
					retEstimate.SetScheme(info);
				}
			}
		} //end using not retEstimate setting

		// The scheme is attached to every result, whether found or default, and SaveEstimate later
		// reads the battery name back through GetScheme.
		retEstimate.SetScheme(info);
		return retEstimate;
	}

	/// <summary>
	/// Writes into the in-memory document only; xmlDoc must already be loaded, as a prior
	/// ReadEstimate does, because the new-node path uses it directly. Unlike ReadEstimate, Model
	/// and ManagementType are compared here with case-sensitive equality, while BatteryName still
	/// ignores case. The scan runs without XmlLock; only the append is locked.
	/// </summary>
	public static void SaveEstimate(string battery,
		TimeEstimate timeEstimate, EstimateKind type)
	{
		XmlNode individualModelNode;

		DebugLog.LogMethod(DebugLog.LogLevel.Debug);
		DebugLog.Log(DebugLog.LogLevel.Info, "Storing values for battery '{0}'", battery);

		if (null == timeEstimate)
		{
			// A null estimate is rejected before any document work.
			throw new ArgumentNullException("timeEstimate", "The data to be written was null.");
		}

		// take the info and make sure we don't have an empty name
		string batteryName = null;
		if (timeEstimate.GetScheme() != null)
		{
			if (!String.IsNullOrEmpty(timeEstimate.GetScheme().Name))
			{
				batteryName = timeEstimate.GetScheme().Name;
			}
		}

		if (GetKnownNames() != null)
		{
			if (GetKnownNames().Contains(battery))
			{
				// If the XML helper contains a valid XmlDocument object
				if ((null != xmlDoc) && (xmlDoc.HasChildNodes))
				{
					foreach (XmlNode modelNode in xmlDoc.GetElementsByTagName("TimeEstimate"))
					{
						// Get all the attributes
						if (modelNode.Attributes.Count > 0)
						{
							// Check each important attribute for this node
							XmlAttribute ModelNode = ((XmlAttribute)modelNode.Attributes.GetNamedItem("Model"));
							XmlAttribute ManagementTypeNode = ((XmlAttribute)modelNode.Attributes.GetNamedItem("ManagementType"));
							XmlAttribute BatteryIdNode = ((XmlAttribute)modelNode.Attributes.GetNamedItem("BatteryName"));
							if (XmlUTFWriter.GetUTFString(ModelNode.Value) == battery
								&&
								ManagementTypeNode.Value == type.ToString("G"))
							{
								// If this node has the same Model, ManagementType and battery name
								if ((!String.IsNullOrEmpty(batteryName) && BatteryIdNode != null &&
									string.Compare(BatteryIdNode.Value, batteryName, true) == 0) ||
									(String.IsNullOrEmpty(batteryName) && (BatteryIdNode == null || string.IsNullOrEmpty(BatteryIdNode.Value))))
								{
									DebugLog.Log(DebugLog.LogLevel.Info, "Using existing node");
									// The existing element's content is replaced in place and the
									// model list is left as it is, since the model is already
									// known.
									ModifyTimeEstimateNode(modelNode, timeEstimate);
									return;
								}
							}    // if
						}    // if
					}    // foreach
				} // if
			}
		}
		DebugLog.Log(DebugLog.LogLevel.Info, "Creating new node");

		// If we can't find a node with the right attributes and value, we'll make a new one
		individualModelNode = xmlDoc.CreateElement("TimeEstimate");
		{
			XmlAttribute ModelNode = xmlDoc.CreateAttribute("Model");
			ModelNode.Value = battery;

			XmlAttribute ManagementTypeNode = xmlDoc.CreateAttribute("ManagementType");
			ManagementTypeNode.Value = type.ToString("G");

			individualModelNode.Attributes.SetNamedItem(ModelNode);
			individualModelNode.Attributes.SetNamedItem(ManagementTypeNode);

			// don't add a battery name attribute if we pass null or empty as the name
			if (!String.IsNullOrEmpty(batteryName))
			{
				XmlAttribute batteryNameNode = xmlDoc.CreateAttribute("BatteryName");
				batteryNameNode.Value = batteryName;
				individualModelNode.Attributes.SetNamedItem(batteryNameNode);
			}
			// The content is serialized before the element is attached to the document.
			ModifyTimeEstimateNode(individualModelNode, timeEstimate);
			using (TimedLock l = TimedLock.Lock(XmlLock))
			{
				xmlDoc.DocumentElement.AppendChild(individualModelNode);
			}
			// Refreshing the list lets a later ReadEstimate pass its known-model gate for this new
			// model.
			UpdateModelList();
		}
	}

	/// <summary>
	/// Serializes the estimate into a StringBuilder without an XML declaration. The empty prefix
	/// mapping keeps xmlns attributes out of the stored fragment, and the writer is closed before
	/// the text is read so all output is flushed. Any exception leaves the node's inner XML as it
	/// was, empty for a new node.
	/// </summary>
	private static void ModifyTimeEstimateNode(XmlNode individualModelNode, TimeEstimate timeEstimate)
	{
		DebugLog.LogMethod(DebugLog.LogLevel.Debug);

		XmlSerializer valueSerializer = new TimeEstimateBaseSerializer();

		StringBuilder sb = new StringBuilder();
		XmlWriter writer = XmlWriter.Create(
			sb, new XmlWriterSettings { OmitXmlDeclaration = true });
		XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
		namespaces.Add("", "");
		try
		{
			valueSerializer.Serialize(writer, timeEstimate, namespaces);
			using (TimedLock l = TimedLock.Lock(XmlLock))
			{
				writer.Close();
				individualModelNode.InnerXml = sb.ToString();
			}
		}
		catch
		{
		}
	}    // ModifyTimeEstimateNode

}    // TimeEstimateStore
#endregion

#region UpdateDownloadForm
/// <summary>
/// Each instance handles a single download: StartDownload ignores every call after the first.
/// </summary>
sealed class UpdateDownloadForm : Form
{
	#region Event stuff
	/// <summary>
	/// These handlers are changed only through the Add and Remove methods below.
	/// </summary>
	private EventHandler<EventArgs> DownloadCompleted;
	private EventHandler<EventArgs> DownloadError;
	private EventHandler<EventArgs> DownloadCancelled;
	private EventHandler DownloadProgressChanged;
	#endregion

	private WebClient webClient;

	#region Properties stuff
	private bool downloadStarted;
	private Percent progress;
	#endregion

	#region Designer stuff
	private IContainer components;
	private Label MessageLabel;
	private TableLayoutPanel DownloadWindowLayout;
	private ProgressBar DownloadProgress;
	private Label ProgressLabel;
	private Button cmdAbort;
	#endregion

	#region Code stuff
	public UpdateDownloadForm()
	{
		InitializeComponent();

		AddProgressChanged((Object p, EventArgs u) =>
		{
			// The bar's Maximum is 10000, so a Percentage of 42.5 becomes 4250 and draws the bar
			// at 42.5%; checked makes an out-of-range product throw instead of wrapping.
			DownloadProgress.Value =
				checked((Int32)(GetProgress().Percentage * 100));
			ProgressLabel.Text = GetProgress().ToString();
		});

		cmdAbort.Text = Translate.Button_Cancel;
	}

	/// <summary>
	/// Lock-free subscription: read the current delegate, combine the new handler into it, and swap
	/// it in with CompareExchange only if the field still holds what was read. When another thread
	/// changed it in between, the loop retries with the newer value.
	/// </summary>
	public void AddCompleted(EventHandler<EventArgs> value)
	{
		EventHandler<EventArgs> previous;
		EventHandler<EventArgs> downloadCompleted = DownloadCompleted;
		do
		{
			previous = downloadCompleted;
			EventHandler<EventArgs> updated = (EventHandler<EventArgs>)
				Delegate.Combine(previous, value);
			downloadCompleted = Interlocked.CompareExchange<EventHandler<EventArgs>>(
				ref DownloadCompleted, updated, previous);
		}
		while (downloadCompleted != previous);
	}

	/// <summary>
	/// Same compare-and-swap loop as AddCompleted, using Delegate.Remove; removing a handler that
	/// is not subscribed leaves the list as it is.
	/// </summary>
	public void RemoveCompleted(EventHandler<EventArgs> value)
	{
		EventHandler<EventArgs> previous;
		EventHandler<EventArgs> downloadCompleted = DownloadCompleted;
		do
		{
			previous = downloadCompleted;
			EventHandler<EventArgs> updated = (EventHandler<EventArgs>)
				Delegate.Remove(previous, value);
			downloadCompleted = Interlocked.CompareExchange<EventHandler<EventArgs>>(
				ref DownloadCompleted, updated, previous);
		}
		while (downloadCompleted != previous);
	}

	/// <summary>
	/// Same compare-and-swap loop as AddCompleted, applied to the failure event.
	/// </summary>
	public void AddFailed(EventHandler<EventArgs> value)
	{
		EventHandler<EventArgs> previous;
		EventHandler<EventArgs> downloadError = DownloadError;
		do
		{
			previous = downloadError;
			EventHandler<EventArgs> updated = (EventHandler<EventArgs>)
				Delegate.Combine(previous, value);
			downloadError = Interlocked.CompareExchange<EventHandler<EventArgs>>(
				ref DownloadError, updated, previous);
		}
		while (downloadError != previous);
	}

	/// <summary>
	/// Same compare-and-swap loop as RemoveCompleted, applied to the failure event.
	/// </summary>
	public void RemoveFailed(EventHandler<EventArgs> value)
	{
		EventHandler<EventArgs> previous;
		EventHandler<EventArgs> downloadError = DownloadError;
		do
		{
			previous = downloadError;
			EventHandler<EventArgs> updated = (EventHandler<EventArgs>)
				Delegate.Remove(previous, value);
			downloadError = Interlocked.CompareExchange<EventHandler<EventArgs>>(
				ref DownloadError, updated, previous);
		}
		while (downloadError != previous);
	}

	/// <summary>
	/// Same compare-and-swap loop as AddCompleted, applied to the cancel event.
	/// </summary>
	public void AddDismissed(EventHandler<EventArgs> value)
	{
		EventHandler<EventArgs> previous;
		EventHandler<EventArgs> downloadCancelled = DownloadCancelled;
		do
		{
			previous = downloadCancelled;
			EventHandler<EventArgs> updated = (EventHandler<EventArgs>)
				Delegate.Combine(previous, value);
			downloadCancelled = Interlocked.CompareExchange<EventHandler<EventArgs>>(
				ref DownloadCancelled, updated, previous);
		}
		while (downloadCancelled != previous);
	}

	/// <summary>
	/// Same compare-and-swap loop as RemoveCompleted, applied to the cancel event.
	/// </summary>
	public void RemoveDismissed(EventHandler<EventArgs> value)
	{
		EventHandler<EventArgs> previous;
		EventHandler<EventArgs> downloadCancelled = DownloadCancelled;
		do
		{
			previous = downloadCancelled;
			EventHandler<EventArgs> updated = (EventHandler<EventArgs>)
				Delegate.Remove(previous, value);
			downloadCancelled = Interlocked.CompareExchange<EventHandler<EventArgs>>(
				ref DownloadCancelled, updated, previous);
		}
		while (downloadCancelled != previous);
	}

	/// <summary>
	/// Same compare-and-swap loop as AddCompleted; the constructor subscribes the handler that
	/// updates the bar and label.
	/// </summary>
	public void AddProgressChanged(EventHandler value)
	{
		EventHandler previous;
		EventHandler downloadProgressChanged = DownloadProgressChanged;
		do
		{
			previous = downloadProgressChanged;
			EventHandler updated = (EventHandler)Delegate.Combine(previous, value);
			downloadProgressChanged = Interlocked.CompareExchange<EventHandler>(
				ref DownloadProgressChanged, updated, previous);
		}
		while (downloadProgressChanged != previous);
	}

	/// <summary>
	/// Same compare-and-swap loop as RemoveCompleted, applied to progress subscribers.
	/// </summary>
	public void RemoveProgressChanged(EventHandler value)
	{
		EventHandler previous;
		EventHandler downloadProgressChanged = DownloadProgressChanged;
		do
		{
			previous = downloadProgressChanged;
			EventHandler updated = (EventHandler)Delegate.Remove(previous, value);
			downloadProgressChanged = Interlocked.CompareExchange<EventHandler>(
				ref DownloadProgressChanged, updated, previous);
		}
		while (downloadProgressChanged != previous);
	}

	private bool IsDownloadStarted()
	{
		return downloadStarted;
	}

	private void SetDownloadStarted(bool value)
	{
		downloadStarted = value;
	}

	public string GetStatusText()
	{
		return MessageLabel.Text;
	}

	public void SetStatusText(string value)
	{
		MessageLabel.Text = value;
	}

	public Percent GetProgress()
	{
		return progress;
	}

	public void ReportProgress(Percent value)
	{
		// The value is stored before the event is raised because the constructor's handler reads
		// it back through GetProgress.
		progress = value;
		if (null != DownloadProgressChanged)
		{
			DownloadProgressChanged(this, EventArgs.Empty);
		}
	}

	public void StartDownload(Uri url, Version version)
	{
		// The started flag is never reset, so a failed or cancelled download cannot be restarted
		// on the same form.
		if (!IsDownloadStarted())
		{
			SetDownloadStarted(true);
			SetStatusText(String.Format(Translate.Update_Downloading,
				Path.GetFileName(url.LocalPath)));
			DownloadUpdate(url);
		}
	}

	/// <summary>
	/// Saves to the temp directory under the URL's last path segment and passes that path as the
	/// user state so the completion handler can find the file. A failure while starting is only
	/// logged: no failure event is raised and the form stays open.
	/// </summary>
	private void DownloadUpdate(Uri uri)
	{
		string filename = null;
		try
		{
			webClient = new WebClient();
			// The cancel button is enabled only once a WebClient exists for CancelButton_Click to
			// cancel.
			cmdAbort.Enabled = true;

			filename = Path.Combine(Path.GetTempPath(), Path.GetFileName(uri.LocalPath));

			webClient.Headers.Add("Cache-Control", "no-cache");
			// The agent string carries the assembly version, the OS major.minor version, the
			// current translation name, and "x64" in a 64-bit process or an empty string
			// otherwise.
			webClient.Headers.Add("user-agent", String.Format("BatteryBar/{0} {1}/{2} Cherry Picking/{3}",
				Assembly.GetAssembly(typeof(UpdateDownloadForm)).GetName().Version,
				Environment.OSVersion.Version.ToString(2),
				Translate.GetCurrentTranslation().Name,
				IntPtr.Size == 8 ? "x64" : string.Empty));
			webClient.DownloadProgressChanged +=
				new DownloadProgressChangedEventHandler(Client_DownloadProgressChanged);
			webClient.DownloadFileCompleted +=
				new AsyncCompletedEventHandler(Client_DownloadFileCompleted);
			webClient.DownloadFileAsync(uri, filename, filename);
		}
		catch (Exception ex)
		{
			DebugLog.LogException(DebugLog.LogLevel.Error, ex);
		}
	}

	private void OnDownloadFailed()
	{
		// The form is closed before subscribers hear of the failure.
		Close();
		if (null != DownloadError)
		{
			DownloadError(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Cancellation only closes the form. An error raises the failure event. Otherwise the
	/// completed event fires, the form closes, and the downloaded file is started through the
	/// shell. Because completion is announced first, a declined launch or a missing file can raise
	/// the failure event after completion was already raised.
	/// </summary>
	private void Client_DownloadFileCompleted(Object sender, AsyncCompletedEventArgs args)
	{
		if (args.Cancelled)
		{
			Close();
			return;
		}
		if (args.Error != null)
		{
			OnDownloadFailed();
			return;
		}
		if (null != DownloadCompleted)
		{
			DownloadCompleted(this, EventArgs.Empty);
		}
		Close();

		string filename = (string)args.UserState;
		if (File.Exists(filename))
		{
			Process p = new Process();
			p.StartInfo.FileName = filename;
			try
			{
				p.Start();
			}
			catch (Win32Exception ex)
			{
				if (1223 == ex.NativeErrorCode /* 1223 - ERROR_CANCELLED = The operation that was requested was canceled by the end user. */)
				{
					OnDownloadFailed();
				}
				else
				{
					// Launch errors other than the user declining are rethrown out of the
					// WebClient completion callback.
					throw;
				}
			}
		}
		else
		{
			OnDownloadFailed();
		}

	}

	/// <summary>
	/// This is the second Click handler on cmdAbort, so CancelButton_Click has already asked
	/// WebClient to cancel; the later cancelled completion only calls Close again. Subscribers
	/// receive the button as sender.
	/// </summary>
	private void DownloadCancel_Click(object sender, EventArgs e)
	{
		Close();
		if (null != DownloadCancelled)
		{
			DownloadCancelled(sender, e);
		}
	}

	private void Client_DownloadProgressChanged(Object sender,
		DownloadProgressChangedEventArgs args)
	{
		Percent p = new Percent();

		// When the server reports a length, progress is in bytes: 512 of 2048 gives Maximum 2048
		// and Value 512. Otherwise the code falls back to WebClient's own 0–100 percentage.
		if (0L < args.TotalBytesToReceive)
		{
			p.Maximum = args.TotalBytesToReceive;
			p.Value = args.BytesReceived;
		}
		else
		{
			p.Maximum = 100;
			p.Value = args.ProgressPercentage;
		}
		ReportProgress(p);
	}

	private void CancelButton_Click(object sender, EventArgs e)
	{
		if (null != webClient)
		{
			webClient.CancelAsync();
		}
	}

	protected override void Dispose(bool disposing)
	{
		// The designer container is disposed only on an explicit dispose, not during finalization.
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds a three-column layout with the message spanning the top row and the bar, percentage
	/// label and cancel button below. The bar's Maximum of 10000 pairs with the Percentage * 100
	/// conversion. With ControlBox off, the cancel button is the only way to dismiss the dialog,
	/// and it stays disabled until DownloadUpdate runs. Its two Click handlers are attached in
	/// order: cancel the transfer, then close and raise the cancel event.
	/// </summary>
	private void InitializeComponent()
	{
		MessageLabel = new Label();
		DownloadWindowLayout = new TableLayoutPanel();
		DownloadProgress = new ProgressBar();
		ProgressLabel = new Label();
		cmdAbort = new Button();
		DownloadWindowLayout.SuspendLayout();
		SuspendLayout();
		MessageLabel.AutoSize = true;
		DownloadWindowLayout.SetColumnSpan(MessageLabel, 3);
		MessageLabel.Location = new Point(12, 8);
		MessageLabel.Margin = new Padding(4, 0, 4, 0);
		MessageLabel.Name = "MessageLabel";
		MessageLabel.Padding = new Padding(8);
		MessageLabel.Size = new Size(16, 33);
		MessageLabel.TabIndex = 0;
		DownloadWindowLayout.AutoSize = true;
		DownloadWindowLayout.ColumnCount = 3;
		DownloadWindowLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		DownloadWindowLayout.ColumnStyles.Add(new ColumnStyle());
		DownloadWindowLayout.ColumnStyles.Add(new ColumnStyle());
		DownloadWindowLayout.Controls.Add(MessageLabel, 0, 0);
		DownloadWindowLayout.Controls.Add(DownloadProgress, 0, 1);
		DownloadWindowLayout.Controls.Add(ProgressLabel, 1, 1);
		DownloadWindowLayout.Controls.Add(cmdAbort, 2, 1);
		DownloadWindowLayout.Dock = DockStyle.Fill;
		DownloadWindowLayout.Location = new Point(0, 0);
		DownloadWindowLayout.Margin = new Padding(4);
		DownloadWindowLayout.Name = "DownloadWindowLayout";
		DownloadWindowLayout.Padding = new Padding(8);
		DownloadWindowLayout.RowCount = 3;
		DownloadWindowLayout.RowStyles.Add(new RowStyle());
		DownloadWindowLayout.RowStyles.Add(new RowStyle());
		DownloadWindowLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 10f));
		DownloadWindowLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
		DownloadWindowLayout.Size = new Size(614, 81);
		DownloadWindowLayout.TabIndex = 1;
		DownloadProgress.Dock = DockStyle.Fill;
		DownloadProgress.Location = new Point(12, 45);
		DownloadProgress.Margin = new Padding(4);
		DownloadProgress.Maximum = 10000;
		DownloadProgress.MaximumSize = new Size(0, 25);
		DownloadProgress.Name = "DownloadProgress";
		DownloadProgress.Size = new Size(473, 25);
		DownloadProgress.Style = ProgressBarStyle.Continuous;
		DownloadProgress.TabIndex = 1;
		ProgressLabel.AutoSize = true;
		ProgressLabel.Dock = DockStyle.Fill;
		ProgressLabel.Location = new Point(493, 41);
		ProgressLabel.Margin = new Padding(4, 0, 4, 0);
		ProgressLabel.Name = "ProgressLabel";
		ProgressLabel.Size = new Size(40, 35);
		ProgressLabel.TabIndex = 2;
		ProgressLabel.Text = "100%";
		ProgressLabel.TextAlign = ContentAlignment.MiddleLeft;
		cmdAbort.AutoSize = true;
		cmdAbort.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		cmdAbort.Dock = DockStyle.Fill;
		cmdAbort.Enabled = false;
		cmdAbort.Location = new Point(541, 45);
		cmdAbort.Margin = new Padding(4);
		cmdAbort.Name = "cmdAbort";
		cmdAbort.Size = new Size(61, 27);
		cmdAbort.TabIndex = 3;
		cmdAbort.Text = "Cancel";
		cmdAbort.UseVisualStyleBackColor = true;
		cmdAbort.Click += new EventHandler(CancelButton_Click);
		cmdAbort.Click += new EventHandler(DownloadCancel_Click);
		AutoScaleDimensions = new SizeF(120f, 120f);
		AutoScaleMode = AutoScaleMode.Dpi;
		AutoSize = true;
		ClientSize = new Size(614, 81);
		ControlBox = false;
		Controls.Add(DownloadWindowLayout);
		DoubleBuffered = true;
		FormBorderStyle = FormBorderStyle.FixedDialog;
		Margin = new Padding(4);
		Name = "UpdateBox";
		ShowIcon = false;
		ShowInTaskbar = false;
		SizeGripStyle = SizeGripStyle.Hide;
		StartPosition = FormStartPosition.CenterScreen;
		Text = "BatteryBar Update";
		DownloadWindowLayout.ResumeLayout(false);
		DownloadWindowLayout.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
	}
	#endregion
}
#endregion
