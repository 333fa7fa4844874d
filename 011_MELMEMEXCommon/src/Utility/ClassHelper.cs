/*
 * Loads an assembly by name and maps each of its non-interface types to the interfaces it
 * implements whose name is "I" followed by the type's name; a null or empty name gives an empty
 * map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;


namespace MELMEMEX.Common.Utility
{
    public class ClassHelper
    {
        public static Dictionary<Type, Type[]> GetClassName(string assemblyName)
        {
            if (!string.IsNullOrEmpty(assemblyName))
            {
                Assembly assembly = Assembly.Load(assemblyName);
                List<Type> ts = assembly.GetTypes().ToList();

                var result = new Dictionary<Type, Type[]>();
                foreach (var item in ts.Where(s => !s.IsInterface))
                {
                    // A class Foo that implements IFoo and IBar maps to IFoo alone, and with no
                    // match the array is empty.
                    var interfaceType = item.GetInterfaces().Where(o => o.Name == "I" + item.Name).ToArray();
                    result.Add(item, interfaceType);
                }
                return result;
            }
            else
            {
                return new Dictionary<Type, Type[]>();
            }
        }
    }
}
