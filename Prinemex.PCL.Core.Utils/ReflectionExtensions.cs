using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Prinemex.PCL.Core.Utils
{
    public static class ReflectionExtensions
    {
        /// <summary>
        /// The key is built from the type's full name, the method name, the type arguments' full
        /// names and the parameter count; it is shared by every call and guarded by locking this
        /// dictionary.
        /// </summary>
        private readonly static IDictionary<string, MethodInfo> GENERIC_METHOD_CACHE = 
            new Dictionary<string, MethodInfo>();

        /// <summary>
        /// Calls a generic method that has no return value.
        /// </summary>
        /// <param name="targetObject">Target object.</param>
        /// <param name="targetMethod">Target method.</param>
        public static void CallGenericMethod(this object targetObject, string targetMethod, Type typeArgument, params object[] parameters)
        {
            // This delegates to the overload that takes a type array, so the lookup and cache
            // logic live in one place.
            CallGenericMethod (targetObject, targetMethod, new [] { typeArgument }, parameters);
        }

        /// <summary>
        /// Calls a generic method that has no return value.
        /// </summary>
        /// <param name="targetObject">Target object.</param>
        /// <param name="targetMethod">Target method.</param>
        public static void CallGenericMethod(this object targetObject, string targetMethod, Type[] typeArguments, object[] parameters)
        {
            // An empty type array is rejected here, before any lookup work.
            if (typeArguments.Length <= 0) {
                throw new ArgumentException("'types' has to be greater than zero. To be honest, how else would you call a generic method.");
            }

            TypeInfo type = targetObject.GetType ().GetTypeInfo ();

            var method = LookupGenericMethod (type, targetMethod, typeArguments, parameters);
            method.Invoke (targetObject, parameters);
        }

        /// <summary>
        /// Calls a generic method that has a return value.
        /// </summary>
        /// <returns>The result object.</returns>
        /// <param name="targetObject">Target object.</param>
        /// <param name="targetMethod">Target method.</param>
        public static TResult CallGenericMethod<TResult>(this object targetObject, string targetMethod, Type typeArgument)
        {
            // With no parameters, null is passed; the lookup then matches only methods that take
            // zero parameters.
            return CallGenericMethod<TResult> (targetObject, targetMethod, new [] { typeArgument }, null);
        }

        /// <summary>
        /// Calls a generic method that has a return value.
        /// </summary>
        /// <returns>The result object.</returns>
        /// <param name="targetObject">Target object.</param>
        /// <param name="targetMethod">Target method.</param>
        public static TResult CallGenericMethod<TResult>(this object targetObject, string targetMethod, Type typeArgument, params object[] parameters)
        {
            return CallGenericMethod<TResult> (targetObject, targetMethod, new [] { typeArgument }, parameters);
        }

        /// <summary>
        /// Calls a generic method that has a return value.
        /// </summary>
        /// <returns>The result object.</returns>
        /// <param name="targetObject">Target object.</param>
        /// <param name="targetMethod">Target method.</param>
        public static TResult CallGenericMethod<TResult>(this object targetObject, string targetMethod, Type[] typeArguments, object[] parameters)
        {
            if (typeArguments.Length <= 0) {
                throw new ArgumentException("'types' has to be greater than zero. To be honest, how else would you call a generic method.");
            }

            TypeInfo type = targetObject.GetType ().GetTypeInfo();

            var method = LookupGenericMethod (type, targetMethod, typeArguments, parameters);
            // The cast throws if the method returns an incompatible type; for a void method the
            // result is null.
            return (TResult)method.Invoke (targetObject, parameters);
        }

        /// <summary>
        /// Callers inside the assembly can use this to see whether a lookup would hit the cache.
        /// </summary>
        internal static bool IsGenericMethodCached(object targetObject, string targetMethod, Type[] typeArguments, object[] parameters)
        {
            lock(GENERIC_METHOD_CACHE)
            {
                TypeInfo type = targetObject.GetType ().GetTypeInfo ();
                string cacheKey = CreateCacheKey (type, targetMethod, typeArguments, parameters);
                return GENERIC_METHOD_CACHE.ContainsKey(cacheKey);
            }
        }

        private static MethodInfo LookupGenericMethod(TypeInfo targetType, string targetMethod, 
            Type[] typeArguments, object[] parameters)
        {
            lock(GENERIC_METHOD_CACHE)
            {
                string cacheKey = CreateCacheKey (targetType, targetMethod, typeArguments, parameters);
                if(false == GENERIC_METHOD_CACHE.ContainsKey(cacheKey))
                {
                    GENERIC_METHOD_CACHE [cacheKey] = CreateGenericMethod (targetType, 
                        targetMethod, typeArguments, parameters);
                }
                return GENERIC_METHOD_CACHE [cacheKey];
            }
        }

        private static MethodInfo CreateGenericMethod(TypeInfo targetType, string targetMethod,
            Type[] typeArguments, object[] parameters)
        {
            // Only methods declared on the exact runtime type are searched; inherited methods are
            // not found.
            var methods = targetType.GetDeclaredMethods (targetMethod);
            if (methods == null || methods.Count() <= 0) {
                throw new ArgumentException(
                    String.Format ("Cannot find a method '{0}'.", targetMethod));
            }

            int typeArgumentsCount = typeArguments.Length;
            int parametersCount = parameters != null ? parameters.Length : 0;
            // Overloads are matched only by the number of generic arguments and the number of
            // parameters, never by parameter types; the first match wins.
            MethodInfo info = methods.FirstOrDefault (item => 
                MatchesMethodSignature (item, typeArgumentsCount, parametersCount));
            if (info == null) {
                throw new ArgumentException(
                    String.Format ("Cannot find a method '{0}' with {1} type arguments and {2} parameters.", 
                        targetMethod, typeArguments.Length, parametersCount));
            }

            // MakeGenericMethod throws if the type arguments break the method's constraints.
            return info.MakeGenericMethod(typeArguments);
        }

        private static bool MatchesMethodSignature(MethodInfo target, int typeArgumentsCount, int parametersCount)
        {
            return target.GetGenericArguments().Length == typeArgumentsCount 
                && target.GetParameters().Length == parametersCount;
        }

        private static string CreateCacheKey(TypeInfo targetType, string targetMethod, 
            Type[] typeArguments, object[] parameters)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append (targetType.FullName);
            sb.Append (targetMethod);

            foreach (Type type in typeArguments) {
                sb.Append (type.FullName);
            }

            // Only the parameter count is part of the key, matching how CreateGenericMethod picks
            // an overload.
            sb.Append (parameters != null ? parameters.Length : 0);

            return sb.ToString ();
        }
    }
}
