// Part of the Visual Studio stand-in: the one adapter that shows plain objects as EnvDTE/CommandBars COM interfaces.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace DevEnv
{
    /// <summary>
    /// A transparent proxy for a plain object marked with StandsFor: each interface call goes to the
    /// same-named member of the plain object (get_X(args) may also be a method X(args)); proxies in
    /// arguments are unwrapped, marked results wrapped. A member the plain object lacks throws
    /// NotImplementedException naming it.
    /// </summary>
    public class ComProxy : RealProxy, IRemotingTypeInfo
    {
        private static readonly ConditionalWeakTable<object, object> proxies = new ConditionalWeakTable<object, object>();
        private readonly object target;

        private ComProxy(object target, Type[] types) : base(types[0])
        {
            this.target = target;
        }

        public string TypeName { get; set; }

        private static Type[] TypesOf(object o)
        {
            StandsForAttribute a = (StandsForAttribute)Attribute.GetCustomAttribute(o.GetType(), typeof(StandsForAttribute), false);
            return a == null ? null : a.Types;
        }

        /// <summary>The proxy of a marked object (always the same one), arrays and enumerators wrapped item by item, anything else as is.</summary>
        public static object Wrap(object value)
        {
            if (value == null) return null;
            if (value is object[]) return ((object[])value).Select(Wrap).ToArray();
            if (value is IEnumerator) return WrapAll((IEnumerator)value);
            Type[] types = TypesOf(value);
            if (types == null) return value;
            return proxies.GetValue(value, v => new ComProxy(v, types).GetTransparentProxy());
        }

        private static IEnumerator WrapAll(IEnumerator e)
        {
            while (e.MoveNext())
                yield return Wrap(e.Current);
        }

        /// <summary>The plain object behind a proxy; Missing becomes null; anything else as is.</summary>
        public static object Unwrap(object value)
        {
            if (value == Missing.Value) return null;
            if (value != null && RemotingServices.IsTransparentProxy(value))
            {
                ComProxy p = RemotingServices.GetRealProxy(value) as ComProxy;
                if (p != null) return p.target;
            }
            return value;
        }

        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsInstanceOfType(target) || TypesOf(target).Any(t => fromType.IsAssignableFrom(t));
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            object[] args = call.Args.Select(Unwrap).ToArray();
            string name = call.MethodName;
            MethodInfo m = Find(name, args);
            if (m == null && name.StartsWith("get_") && args.Length > 0)
                m = Find(name.Substring(4), args);
            if (m == null)
                return new ReturnMessage(new NotImplementedException(call.MethodBase.DeclaringType.Name + "." + name), call);
            try
            {
                object result = m.Invoke(target, args);
                return new ReturnMessage(Wrap(result), args.Select(Wrap).ToArray(), args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
        }

        private MethodInfo Find(string name, object[] args)
        {
            return target.GetType().GetMethods().FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length
                && m.GetParameters().Select((p, i) => args[i] == null || (p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType).IsInstanceOfType(args[i])).All(ok => ok));
        }
    }
}
