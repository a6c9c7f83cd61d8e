/*
 * Finds the interface a type implements that matches a given interface, checking the type and then
 * each base type in turn. For a generic interface the caller passes the open definition and gets
 * back the constructed form, so List<int> with IList<> yields IList<int>, while a constructed
 * argument such as IList<int> throws. Returns null when nothing in the chain matches, and the
 * first match in GetInterfaces order wins.
 */
using System;
using System.Reflection;

namespace FullSerializer.Internal
{
    public static class fsReflectionUtility
    {
        public static Type GetInterface(Type type, Type interfaceType)
        {
            if (fsPortableReflection.Resolve(interfaceType).IsGenericType &&
                !fsPortableReflection.Resolve(interfaceType).IsGenericTypeDefinition)
            {
                throw new ArgumentException("GetInterface requires that if the interface type is generic, " +
                                            "then it must be the generic type definition, not a specific generic " +
                                            "type instantiation");
            }

            while (type != null)
            {
                var interfaces = type.GetInterfaces();

                foreach (var constructedType in interfaces)
                {
                    if (fsPortableReflection.Resolve(constructedType).IsGenericType)
                    {
                        if (interfaceType == constructedType.GetGenericTypeDefinition())
                        {
                            return constructedType;
                        }
                    }
                    else
                    {
                        if (interfaceType == constructedType)
                        {
                            return constructedType;
                        }
                    }
                }

                type = fsPortableReflection.Resolve(type).BaseType;
            }

            return null;
        }
    }
}
