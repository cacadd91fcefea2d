/*
 * Gives static helpers for keyed hex hashes of strings and for reading the page URL the player
 * runs from, as its base folder or as query parameters.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

public class Support {
	
	public enum Encryption { 
		MD5,
		SHA256
	}
	
	/// <summary>
	/// Appended to each input before hashing, so two hashes match only if both sides use the same
	/// key.
	/// </summary>
	public static string hashKey = "HASH_KEY_PLACEHOLDER";
	
	static SHA256 sha;
	static MD5 md5;
	
	/// <summary>
	/// Hash objects are created on first use and reused afterwards.
	/// </summary>
	static byte[] GetCrypt(byte[] bytes, Encryption e) {
		byte[] hash = null;
		switch(e) {
		case Encryption.MD5:
			if(md5 == null) {
				md5 = MD5.Create();
			}
			hash = md5.ComputeHash(bytes);
			break;
		case Encryption.SHA256:
			if(sha == null) {
				sha = new SHA256Managed();
			}
			hash = sha.ComputeHash(bytes);
			break;
		}
		return hash;
	}
	
	public static string GetHash(string data) {
		return GetHash(data, Encryption.SHA256);
	}
	
	public static string GetHash(string data, Encryption e) {
		StringBuilder sb = new StringBuilder();
		sb.Append(data);
		sb.Append(Support.hashKey);
				
		byte[] hash = GetCrypt(Encoding.Default.GetBytes(sb.ToString()), e);
		sb.Length = 0;
		
		// Each byte becomes two lowercase hex digits: 64 characters for SHA256, 32 for MD5.
		for (int i = 0; i < hash.Length; i++)  {  
			sb.Append(hash[i].ToString("x2"));  
		}  
		return sb.ToString();
	}
	
	static string webRoot = string.Empty;
	public static string absoluteAddress {
		get {
			if(webRoot == null || webRoot == string.Empty) {
				// Keeps the URL up to and including its last slash, so a/b/page.html gives a/b/.
				// The result is cached once it is non-empty.
				int l = Application.absoluteURL.LastIndexOf('/');
				webRoot = Application.absoluteURL.Substring(0, l + 1);
			}
			return webRoot;
		}
	}
	
	public static string GetParameter(string name) {
		return GetParameter(name, string.Empty);
	}
	public static string GetParameter(string name, string defaultValue) {
		string[] urlParts = Application.absoluteURL.Split('?');
		if(urlParts.Length < 2) {
			return defaultValue;
		}
		
		string query = urlParts[1];
		string[] pairs = query.Split('&');
		foreach(var pair in pairs) {
			string[] keyValue = pair.Split('=');
			// With the query language=dutch&x=1, the name language gives dutch. A pair with no '='
			// or more than one is skipped, and only the key is trimmed.
			if(keyValue.Length == 2 && keyValue[0].Trim() == name) {
				return keyValue[1];
			}
		}
		return defaultValue;
	}
}
