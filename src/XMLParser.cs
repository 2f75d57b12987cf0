/*
 * Loads XML documents either from Unity Resources or from disk, and checks for or deletes files.
 * For disk access, a flag picks between a path under Application.persistentDataPath and the file
 * name used as given. ReadXML returns null when the asset or file is missing and when a resource
 * fails to parse; a disk file that fails to parse is logged and the exception is rethrown.
 * FileExist and FileDelete log any exception and return false instead of throwing.
 */
using System;
using System.IO;
using UnityEngine;
using System.Xml.Linq;
using System.Linq;

public class XMLParser
{
    static int version = 1;

    public static XDocument ReadXML(string fileName, bool isResource, bool isPersistentSource)
    {
        try
        {
            if (isResource)
            {
                // Here fileName is a Resources path, not a disk path.
                TextAsset testAssetObject = (TextAsset)Resources.Load(fileName, typeof(TextAsset));

                if (testAssetObject != null)
                {
                    try
                    {
                        return XDocument.Parse(testAssetObject.text);
                    }
                    catch (Exception ex)
                    {
                        // Resource parse errors are caught here, so the outer catch never sees
                        // them.
                        Debug.Log("Error in ReadXML, exception = " + ex.ToString());
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                string path = getPath(fileName);
                // Last bool tells that file is loaded from Persistent data path
                if (!isPersistentSource)
                    path = fileName;

                if (File.Exists(path) == true)
                {
                    return XDocument.Parse(File.ReadAllText(path));
                }
                else
                {
                    Debug.Log("ReadXML - file does not exists");
                    return null;
                }
            }
        }
        catch (Exception ex)
        {
            Debug.Log("Error in ReadXML e = " + ex.ToString());

            throw;
        }
    }

    public static bool FileExist(string fileName, bool isPersistentSource)
    {
        try
        {
            string path = getPath(fileName);

            if (!isPersistentSource)
                path = fileName;

            return File.Exists(path);
        }
        catch (Exception e)
        {
            Debug.Log("Exception while checking if file exists e = " + e.ToString());
            return false;
        }
    }

    public static bool FileDelete(string fileName, bool isPersistentSource)
    {
        try
        {
            string path = getPath(fileName);
            if (!isPersistentSource)
                path = fileName;

            // File.Delete raises no error for a missing file in an existing folder, so true does
            // not prove that a file was removed.
            File.Delete(path);
            return true;
        }
        catch (Exception e)
        {
            Debug.Log("Exception while FileDelete e = " + e.ToString());
            return false;
        }
    }

    public static string getPath(string fileName)
    {
        // The two parts are joined with no separator, so fileName must start with one; "/save.xml"
        // gives persistentDataPath followed by "/save.xml".
        return Application.persistentDataPath + fileName;
    }

	/// <summary>
	/// Drops the last five characters of persistentDataPath, then everything from the last slash
	/// onward, and appends "/Documents".
	/// </summary>
	private static string GetiPhoneDocumentsPath () {
		// Your game has read+write access to /var/mobile/Applications/XXXXXXXXXXXXXXXXXXXXXXXXXXXXXX/Documents
		// Application.dataPath returns
		// /var/mobile/Applications/XXXXXXXXXXXXXXXXXXXXXXXXXXXXXX/myappname.app/Data
		// Strip "/Data" from path
		string path = Application.persistentDataPath.Substring (0, Application.persistentDataPath.Length - 5);
		// Strip application name
		path = path.Substring (0, path.LastIndexOf ('/'));
		return path + "/Documents";
	}
}
