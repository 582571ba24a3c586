using System.Collections.Generic;

namespace SyleRel.AspectContainer
{
	/// <summary>
	/// Base implementation of IContainer.
	/// </summary>
	public class Container : IContainer
	{
	    /// <summary>
	    /// Store aspects in here
	    /// </summary>
	    private Dictionary<string, IAspect> aspects = new Dictionary<string, IAspect>();

		/// <summary>
		/// Adds an aspect to the container. If key is null, use type name as key.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key"></param>
		/// <returns></returns>
		public T AddAspect<T>(string key = null) where T : IAspect, new()
		{
		    return AddAspect(new T(), key);
		}

        /// <summary>
        /// Adds an aspect with a specified key
        /// </summary>
        /// <param name="aspect"></param>
        /// <param name="key"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
	    public T AddAspect<T>(T aspect, string key = null) where T : IAspect
	    {
	        // The default key is the name of the compile-time T. AddAspect<IAspect>(x) is keyed
	        // "IAspect".
	        key = key ?? typeof(T).Name;
	        // Dictionary.Add throws on a duplicate key, and then Container is never set.
	        aspects.Add(key, aspect); 
            aspect.Container = this;
	        return aspect;
	    }

		/// <summary>
		/// Retrieve a given aspect. If key is null, use type name as key
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="key"></param>
		/// <returns></returns>
		public T GetAspect<T>(string key = null) where T : IAspect
		{
		    key = key ?? typeof(T).Name;
			// A missing key returns default(T). A stored aspect of another type throws
			// InvalidCastException.
			T value = aspects.ContainsKey(key) ? (T) aspects[key] : default(T);
		    return value;
		}

	    /// <summary>
	    /// Returns all aspects
	    /// </summary>
	    /// <returns></returns>
	    public ICollection<IAspect> Aspects()
	    {
	        // This is the dictionary's live view of its values, not a copy.
	        return aspects.Values;
	    }
	}
}
