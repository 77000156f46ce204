/*
 * Invokes methods by name on objects whose type is known only at run time, as GenericCriteriaImpl
 * does with a table query's Where and Count. ResolveMethod chooses an overload by argument count
 * alone. Both CallMethod forms unwrap the reflection exception, so callers see the exception
 * thrown inside the invoked method.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace Prinemex.PCL.Core.Database
{
    using Prinemex.PCL.Core.Utils;

    public static class ReflectionExtensions
    {
        public static void CallMethod(this object targetObject, string targetMethodName, params object[] parameters)
        {
            Preconditions.CheckNotNull(targetObject);
            Preconditions.CheckArgument(!string.IsNullOrWhiteSpace(targetMethodName), "targetMethodName");

            try
            {
                var method = ResolveMethod(targetObject, targetMethodName, parameters);
                method.Invoke(targetObject, parameters);
            }
            catch (TargetInvocationException ex)
            {
                // Callers receive the invoked method's own exception type instead of
                // TargetInvocationException.
                throw ex.InnerException;
            }
        }

        public static TResult CallMethod<TResult>(this object targetObject, string targetMethodName, params object[] parameters)
        {
            Preconditions.CheckNotNull(targetObject);
            Preconditions.CheckArgument(!string.IsNullOrWhiteSpace(targetMethodName), "targetMethodName");

            try
            {
                var method = ResolveMethod(targetObject, targetMethodName, parameters);
                // A return value that is not a TResult raises InvalidCastException. A void method
                // yields null, which casts only to reference or nullable types.
                return (TResult)method.Invoke(targetObject, parameters);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        public static MethodInfo ResolveMethod(this object targetObject, string targetMethodName, params object[] parameters)
        {
            Preconditions.CheckNotNull(targetObject);
            Preconditions.CheckArgument(!string.IsNullOrWhiteSpace(targetMethodName), "targetMethodName");

            var type = targetObject.GetType().GetTypeInfo();
            // GetDeclaredMethods sees only methods declared on the exact runtime type, not
            // inherited ones.
            var methods = type.GetDeclaredMethods(targetMethodName);

            if (methods == null || methods.Count() <= 0)
            {
                throw new ArgumentException(string.Format("Cannot find method '{0}' on type '{1}'.", targetMethodName, type.Name));
            }

            // A null parameter array counts as zero arguments.
            var parameterCount = parameters != null ? parameters.Length : 0;

            // Argument types are not compared. If two overloads take the same number of arguments,
            // a one-argument Where call resolves to whichever one-parameter Where is listed first.
            var method = methods.FirstOrDefault(
                item => item.GetParameters().Length == parameterCount);

            if (method == null)
            {
                throw new ArgumentException(string.Format("Cannot find method '{0}' on type '{1}' with {2} parameters.", targetMethodName, type.Name, parameterCount));
            }

            return method;
        }
    }
}
