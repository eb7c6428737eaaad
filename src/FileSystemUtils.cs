using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FileSystemUtils
{
	public static string ReadAllText( string fullPath )
	{
		return File.ReadAllText( fullPath );
	}

	public static void WriteAllText( string fullPath, string text )
	{
		File.WriteAllText( fullPath, text );
	}

	public static byte[] ReadAllBytes( string fullPath )
	{
		return File.ReadAllBytes( fullPath );
	}
	
	public static void WriteAllBytes( string fullPath, byte[] bytes )
	{
		File.WriteAllBytes( fullPath, bytes );
	}

	public static System.DateTime GetCreationTime( string fullPath )
	{
		return File.GetCreationTime(fullPath);
	}

	public static bool FileExists( string fullPath )
	{
		return File.Exists( fullPath );	
	}
	
	public static void DeleteFile( string fullPath )
	{
		File.Delete( fullPath );
	}
    
    /// <summary>
    /// Directory.Delete without the recursive flag throws IOException when the directory still
    /// holds files or subdirectories.
    /// </summary>
    public static void DeleteDirectory( string fullPath )
    {
        Directory.Delete ( fullPath );
    }
	
	public static bool DirectoryExists( string fullPath )
	{
		return Directory.Exists( fullPath );
	}
	
	public static void CreateDirectory( string fullPath )
	{
		Directory.CreateDirectory( fullPath );
	}
	
	public static string[] GetDirectories( string fullPath )
	{
		return Directory.GetDirectories( fullPath );
	}
	
	public static string[] GetFiles( string fullPath )
	{
		return Directory.GetFiles( fullPath );
	}

	public static string BuildPlatformSpecificPath( string path )
	{
		if( Application.isEditor )
		{
			return string.Format("{0}{1}", "file://", path);
		}
		else
		{
			return string.Format("{0}{1}", "file://", path);
        }
	}

	/// <summary>
	/// Searches depth first: matches directly in d come first, then each subdirectory's full
	/// results in GetDirectories order. searchFor is a wildcard pattern such as "*.txt".
	/// </summary>
	public static List<System.IO.FileInfo> DirSearch(System.IO.DirectoryInfo d, string searchFor)
	{
	    List<System.IO.FileInfo> fileList = d.GetFiles(searchFor).ToList();
	    var subDirs = d.GetDirectories();
	
	    foreach (var subDir in subDirs)
	    {
	        fileList.AddRange(DirSearch(subDir, searchFor));
	    }
	
	    return fileList;
	}
}
