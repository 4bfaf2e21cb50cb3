/*
 * Static helpers for file I/O: loading JSON records from Unity Resources or disk through a
 * JSONInter decoder, binary or XML serialization of whole objects, text and line I/O, and
 * directory listing, deletion and renaming. Some paths are converted to forward slashes, and the
 * external data folder is found relative to Application.dataPath. Two instance methods move raw
 * bytes over FTP with given credentials.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
#pragma warning disable 162
#pragma warning disable 429
public class FileUtil
{
	public static void SaveBytes(string _FileName, byte[] _Data)
	{
        // Writes nothing; it only logs an error naming the file.
        UnityEngine.Debug.LogError("NO OP: ot saving to file system: " + _FileName);
	}

	public static List<T> LoadJsonDirectory<T>(JSONInter<T> _decodeur, string _path, bool _interne)
		where T : new()
	{
		Dictionary<string, object> dico = new Dictionary<string, object>();
		List<T> datas = new List<T>();
		if (_interne)
		{
			UnityEngine.Object[] objets = Resources.LoadAll(_path);
			for (int i = 0; i < objets.Length; i++)
			{
				string txt = string.Empty;
				txt = ((TextAsset)objets[i]).text;
				object objectJson = Json.Deserialize(txt);
				if (objectJson == null)
				{
					UnityEngine.Debug.Log("erreur dans le fichier numero " + i + " du dossier " + _path);
				}
				else if (!(objectJson is Dictionary<string, object>))
				{
					UnityEngine.Debug.Log("erreur dans le fichier numero " + i + " du dossier " + _path);
				}

				// The top level must be a JSON object, since it is cast to a dictionary before
				// decoding.
				dico = (Dictionary<string, object>)Json.Deserialize(txt);
				datas.Add(_decodeur.Deserialize(dico));

			}
		}
		else
		{
			List<string> FilesPath = new List<string>();
			// Recursively collects *.txt files, and each one is then read from disk rather than
			// from Resources.
			GetFilesPathInDirectory_LL(ref FilesPath, _path, true, "*.txt");
			for (int i = 0; i < FilesPath.Count; i++)
			{
				datas.Add(LoadJson(_decodeur, FilesPath[i], false));
			}
		}
		return datas;
	}

	public static T LoadJson<T>(JSONInter<T> _decodeur, string _path, bool _interne = true)
		where T : new()
	{

		string txt = string.Empty;
		Dictionary<string, object> dico = new Dictionary<string, object>();
		if (_interne)
		{
			// _path is a Resources path without an extension, as Resources.Load expects.
			TextAsset objet = Resources.Load(_path) as TextAsset;
			txt = objet.text;
		}
		else
		{
			txt = FileUtil.LoadFileInTxt(_path, false);
		}
		dico = (Dictionary<string, object>)Json.Deserialize(txt);
		return _decodeur.Deserialize(dico);

	}

	/// <summary>
	/// Rebuilds an object graph from a TextAsset's raw bytes with BinaryFormatter, the reverse of
	/// SerializeBin. Returns null if no asset is found.
	/// </summary>
	public static object DesiralizeFromResources(string _path)
	{
		TextAsset objet = Resources.Load(_path) as TextAsset;
		if (objet != null)
		{

			Stream file = new MemoryStream(objet.bytes);


			object obj;

			BinaryFormatter f = new BinaryFormatter();

			obj = f.Deserialize(file);
			file.Close();

			return obj;
		}
		else
		{
			return null;
		}
	}

	public static object Desiralize(string _path)
	{
		// A missing file gives null. Read or format errors are not caught here.
		if (File.Exists(_path))
		{


			Stream file = File.Open(_path, FileMode.Open);


			object obj;

			BinaryFormatter f = new BinaryFormatter();


			obj = f.Deserialize(file);

			file.Close();

			return obj;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// XML is the default. XmlSerializer uses the runtime type of _Obj, while the binary path needs
	/// a type marked [Serializable].
	/// </summary>
	public static void Serialize(object _Obj, string _path, bool _XmlFormat = true)
	{
		if (_XmlFormat)
		{
			SerializeXml(_Obj, _path);
		}
		else
		{
			SerializeBin(_Obj, _path);
		}
	}

	public static void SerializeBin(object _Obj, string _path)
	{

		Stream file = File.Open(_path, FileMode.Create);
		BinaryFormatter f = new BinaryFormatter();

		f.Serialize(file, _Obj);
		file.Close();




	}


	public static void SerializeXml(object _Obj, string _path)
	{
		Stream file = File.Open(_path, FileMode.Create);
		XmlSerializer serializer = new XmlSerializer(_Obj.GetType());
	
		serializer.Serialize(file, _Obj);
		file.Close();


	}


	public static string GetExternDataPath()
	{
		string DataDirPath;
		// On macOS, Application.dataPath is the bundle's Contents folder, so
		// "/Games/X.app/Contents" yields "/Games/X.app/Contents/../../Data", a Data folder beside
		// the .app. Elsewhere, "C:/Games/X_Data" yields "C:/Games/X_Data/../Data". The ".." parts
		// stay in the string.
		if (Application.dataPath.Contains(".app"))
		{
			DataDirPath = Application.dataPath + "/../../Data";
		}
		else
		{
			DataDirPath = Application.dataPath + "/../Data";
		}

		return ConvertFilePathToResourcePath(DataDirPath);
	}

	internal static string ConvertFilePathToResourcePath(string _path)
	{
		// Only swaps backslashes for forward slashes; it does not make the path relative to
		// Resources.
		return _path.Replace("\\", "/");
	}





	public static string[] ListDirectoryFiles(string DirName)
	{
		string[] Files = Directory.GetFiles(DirName);
		for (int i = 0; i < Files.Length; i++)
		{
			Files[i] = ConvertFilePathToResourcePath(Files[i]);
		}

		return Files;
	}

	public static void AppendLinesToFile(List<string> _Lines, string _FileName, bool InExternDataPath = true)
	{
		string FilePath;
		if (InExternDataPath == true)
		{
			FilePath = GetExternDataPath() + "/" + _FileName;
		}
		else
		{
			FilePath = _FileName;
		}
		// AppendText creates the file if it is missing and otherwise adds to its end.
		using (StreamWriter sw = File.AppendText(FilePath))
		{
			foreach (string line in _Lines)
			{
				sw.WriteLine(line);
			}
			sw.Flush();
		}
	}

	public static string LoadFileInTxt(string _FileName, bool _interne = false)
	{
		string FilePath = _FileName;
		using (StreamReader sr = new StreamReader(FilePath))
		{
			// StreamReader detects a byte-order mark and otherwise reads as UTF-8.
			return sr.ReadToEnd();
		}
	}

	public static bool Exists(string _FileName)
	{
		return File.Exists(_FileName);
	}

	public static void SaveTxtInFile(string _Txt, string _FileName, bool _Internal = false)
	{
		
		string FilePath = _FileName;
		using (StreamWriter sw = new StreamWriter(FilePath))
		{
			sw.Write(_Txt);
		}
		if(_Internal == true)
		{
		}
	}


	public static bool DestroyDirectory(string _path)
	{
		if (Directory.Exists(_path))
		{
			// The recursive flag deletes all contents along with the folder.
			Directory.Delete(_path, true);
			return true;
		}
		else
		{
			return false;
		}
	}

	public static bool DestroyFile(string _path)
	{
		if (File.Exists(_path))
		{
			File.Delete(_path);
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// For example, "Assets/Data/x.txt" becomes Application.dataPath + "/Data/x.txt".
	/// </summary>
	public static void DestroyAsset(string _path)
	{
		// An asset path starts at the project's Assets folder, which is Application.dataPath.
		DestroyFile(Application.dataPath + _path.Substring("Assets".Length));
	}

	public static bool ExistDirectory(string _path)
	{
		if (Directory.Exists(_path))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public static void GetFilesPathInDirectory_LL(ref List<string> _LSz, string _path, bool _recur = false, string _options = "")
	{
		// A missing directory adds nothing and raises no error.
		if (Directory.Exists(_path))
		{
			DirectoryInfo dirs = new DirectoryInfo(_path);
			FileInfo[] files = null;
			// An empty pattern lists every file; otherwise it is a search pattern such as "*.txt".
			if (_options == string.Empty)
			{
				files = dirs.GetFiles();
			}
			else
			{
				files = dirs.GetFiles(_options);
			}
			for (int i = 0; i < files.Length; i++)
			{
				_LSz.Add(files[i].FullName);
			}
			// Depth-first: a folder's own files come before those of its subfolders, and all
			// results build up in the same list.
			if (_recur == true)
			{
				DirectoryInfo[] subdirs = dirs.GetDirectories();
				for (int i = 0; i < subdirs.Length; i++)
				{
					GetFilesPathInDirectory_LL(ref _LSz, subdirs[i].FullName, _recur, _options);
				}
			}
		}
	}
	public static List<string> GetFilesPathInDirectory(string _path, string _options = "")
	{
		List<string> Files = new List<string>();
		FileUtil.GetFilesPathInDirectory_LL(ref Files, _path, false, _options);
		return Files;
	}

	public static bool CreateDirectory(string _path)
	{
		// CreateDirectory builds any missing parents and does nothing if the folder already
		// exists.
		Directory.CreateDirectory(_path);
		return true;
	}

	public static bool RenameOrCreateDirectory(string _oldpath, string _newpath)
	{
		// An existing folder is moved with its contents; otherwise only the new folder is created.
		// The result is true either way.
		if (FileUtil.ExistDirectory(_oldpath))
		{
			Directory.Move(_oldpath, _newpath);
		}
		else
		{
			FileUtil.CreateDirectory(_newpath);
		}
		return true;
	}

	byte[] FtpDown(string _ftpfilepath, string _login, string _pass)
	{
		string uri = _ftpfilepath;
		using (var client = new System.Net.WebClient())
		{
			client.Credentials = new System.Net.NetworkCredential(_login, _pass);
			var data = client.DownloadData(uri);
			return data;
		}
	}

	public void FtpUp(string _ftpfilepath, string _login, string _pass, byte[] _data)
	{
		string uri = _ftpfilepath;

		System.Net.FtpWebRequest request = (System.Net.FtpWebRequest)System.Net.WebRequest.Create(uri);
		request.Proxy = new System.Net.WebProxy();
		// STOR asks the FTP server to store the request stream's bytes under the URI's path.
		request.Method = "STOR";
		
		request.Credentials = new System.Net.NetworkCredential(_login, _pass);

		using (System.IO.Stream writer = request.GetRequestStream())
		{
			writer.Write(_data, 0, _data.Length);
		}
	}


	public static string ByteToSz(byte[] _byte)
	{
		// Decodes as UTF-8, the same encoding SzToByte uses.
		return System.Text.Encoding.UTF8.GetString(_byte);
	}

	public static byte[] SzToByte(string _sz)
	{
		return System.Text.Encoding.UTF8.GetBytes(_sz);
	}
}
