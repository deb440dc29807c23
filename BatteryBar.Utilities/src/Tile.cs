/*
 * Wraps one bitmap that is either handed in or read lazily from FolderPath and FileName. Image,
 * GetSize, Width, Height and IsEmpty all go through LoadBitmap, so the first of them reads the
 * file and later ones reuse the cached copy. Dispose frees the cached bitmap, including one passed
 * to SetBitmap, and a later read reloads it from the path if one is set.
 */
using System;
using System.Drawing;
using System.IO;

public sealed class Tile : IDisposable
{
	private System.Drawing.Bitmap bitmap;

	private string folderPath;

	private string fileName;

	/// <summary>
	/// Nothing is read here; the file loads lazily on the first read of Image.
	/// </summary>
	public Tile()
	{
	}

	public Tile(string aImageDir, string aImageName)
	{
		this.FolderPath = aImageDir;
		this.FileName = aImageName;
	}

	public Tile(System.Drawing.Bitmap aBitmap)
	{
		this.SetBitmap(aBitmap);
	}

	public System.Drawing.Bitmap Image
	{
		get { return this.LoadBitmap(); }
	}

	private System.Drawing.Bitmap LoadBitmap()
	{
		if (bitmap == null && File.Exists(this.GetFullPath()))
		{
			// Copying into a new bitmap and disposing the loaded one stops GDI+ from keeping the
			// file locked.
			System.Drawing.Bitmap loaded = new System.Drawing.Bitmap(this.GetFullPath());
			bitmap = new System.Drawing.Bitmap(loaded);
			loaded.Dispose();
		}

		return bitmap;
	}

	public void SetBitmap(System.Drawing.Bitmap value)
	{
		this.bitmap = value;
	}

	public string FolderPath
	{
		get
		{
			return this.folderPath;
		}
		set
		{
			this.folderPath = value;
		}
	}

	public string FileName
	{
		get
		{
			return this.fileName;
		}
		set
		{
			this.fileName = value;
		}
	}

	/// <summary>
	/// Null when either part is null; File.Exists then returns false, so nothing loads.
	/// </summary>
	public string GetFullPath()
	{
		if (this.FolderPath == null)
		{
			return null;
		}

		if (this.FileName == null)
		{
			return null;
		}

		return System.IO.Path.Combine(this.FolderPath, this.FileName);
	}

	public System.Drawing.Size GetSize()
	{
		if (this.LoadBitmap() != null)
		{
			return this.LoadBitmap().Size;
		}

		return new System.Drawing.Size(0, 0);
	}

	public int Width
	{
		get { return this.GetSize().Width; }
	}

	public int Height
	{
		get { return this.GetSize().Height; }
	}

	public bool IsEmpty
	{
		get { return this.HasEmptyArea(); }
	}

	/// <summary>
	/// Empty when either side is zero or less; with no image the size is 0x0, so a tile whose file
	/// is missing counts as empty.
	/// </summary>
	private bool HasEmptyArea()
	{
		if (this.GetSize().Width > 0)
		{
			return this.GetSize().Height <= 0;
		}

		return true;
	}

	#region IDisposable Support
	public void Dispose()
	{
		if (bitmap != null)
		{
			bitmap.Dispose();
			this.bitmap = null;
		}
	}

	#endregion
}
