using System;
using System.Collections.Generic;
using System.IO;

namespace K
{
	//! Thin file system helpers.
	public static class IO
	{
		/// <summary>
		/// Writes (or overwrites) the whole file as UTF-8; errors are left to the caller.
		/// </summary>
		public static void SaveToFile(string inFilePath, string inContent)
		{
			File.WriteAllText(inFilePath, inContent ?? string.Empty);
		}

		/// <summary>
		/// Whole file content, or an empty string (logged) when it can't be read.
		/// </summary>
		public static string ReadFromFile(string inFilePath)
		{
			try
			{
				return File.ReadAllText(inFilePath);
			}
			catch (Exception _Exception)
			{
				Log.Error("IO: ReadFromFile(" + inFilePath + ") failed: " + _Exception.Message);
				return string.Empty;
			}
		}

		/// <summary>
		/// Names (not paths) of the folders directly inside inDirPath, sorted; empty when the folder doesn't exist.
		/// </summary>
		public static List<string> GetFoldersInDir(string inDirPath)
		{
			List<string> _Folders = new List<string>();
			if (string.IsNullOrEmpty(inDirPath) || !Directory.Exists(inDirPath))
			{
				return _Folders;
			}

			foreach (string _Dir in Directory.GetDirectories(inDirPath))
			{
				_Folders.Add(Path.GetFileName(_Dir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)));
			}
			_Folders.Sort(StringComparer.OrdinalIgnoreCase);
			return _Folders;
		}

		public static bool FileExists(string inFilePath)
		{
			return !string.IsNullOrEmpty(inFilePath) && File.Exists(inFilePath);
		}

		/// <summary>
		/// Deleting a missing file does nothing; other errors are left to the caller.
		/// </summary>
		public static void DeleteFile(string inFilePath)
		{
			if (FileExists(inFilePath))
			{
				File.Delete(inFilePath);
			}
		}
	}
}
