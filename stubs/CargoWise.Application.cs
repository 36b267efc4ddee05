// Replacement written for this project: hands out the implementation of an interface.
using System;
using System.Linq;

namespace CargoWise.Application
{
    public static class ObjectFactory
    {
        /// <summary>A new instance of the class in the interface's assembly that implements it.</summary>
        public static T Get<T>()
        {
            var type = typeof(T).Assembly.GetTypes().First(t => typeof(T).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);
            return (T)Activator.CreateInstance(type);
        }
    }
}
