/*
 * Finds the first value stored under a given key anywhere in a nested tree of ArrayList and
 * Hashtable objects, searching depth first. The object overload picks a branch by runtime type,
 * and the list and table overloads walk their items through it, stopping at the first non-null
 * result.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;


public class JSONReader : MonoBehaviour {
	
    /// <summary>
    /// Searches the value recursively for the provided key in the provided object.
    /// </summary>
    
    public static object SearchValueForKey(object o, string key) {
        if(o is ArrayList) {
            return SearchValueForKey(o as ArrayList, key);
        }
        else if(o is Hashtable) {
            return SearchValueForKey(o as Hashtable, key);
        }
        else if(o is DictionaryEntry) {
            DictionaryEntry h = (DictionaryEntry)o;
            // Keys are compared by their string form, so a numeric key 5 matches "5". On a
            // mismatch the search descends into the entry's value.
            if(h.Key.ToString() == key) {
                return h.Value;
            } 
            else {
                return SearchValueForKey(h.Value, key);
            }
        }
        // Any other leaf type yields null, so a key whose stored value is null looks the same as a
        // missing key.
        return null;
    }
    
    public static object SearchValueForKey(ArrayList al, string key) {
        foreach(object o in al) {
            object result = SearchValueForKey(o, key);
            if(result != null) {
                return result;
            }
        }
        return null;
    }
    
    public static object SearchValueForKey(Hashtable ht, string key) {
        // Enumerating a Hashtable yields DictionaryEntry items, which the object overload matches
        // and descends into.
        foreach(object o in ht) {
            object result = SearchValueForKey(o, key);
            if(result != null) {
                return result;
            }
        }
        return null;
    }
    
    
}
