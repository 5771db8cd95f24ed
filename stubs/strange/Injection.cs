// Stand-in for StrangeIoC's injector: the Inject / PostConstruct attributes and the injection binder (the library is not available here).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using strange.extensions.injector.api;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class Inject : Attribute
{
	public Inject() { }
	public Inject(object name) { this.name = name; }
	public object name { get; private set; }
}

[AttributeUsage(AttributeTargets.Method)]
public class PostConstruct : Attribute { }

namespace strange.extensions.injector.api
{
	public interface IInjectionBinding
	{
		IInjectionBinding To<T>();
		IInjectionBinding ToSingleton();
		IInjectionBinding ToValue(object value);
		IInjectionBinding ToName(object name);
	}

	public interface IInjectionBinder
	{
		IInjectionBinding Bind<T>();
	}
}

namespace strange.extensions.injector.impl
{
	// Binds a type (and optional name) to a concrete type, a singleton or a value, and fills [Inject] members.
	public class InjectionBinder : IInjectionBinder
	{
		sealed class Binding : IInjectionBinding
		{
			readonly InjectionBinder binder;
			internal readonly Type key;
			internal Type impl;
			internal object name, value;
			internal bool singleton;

			internal Binding(InjectionBinder binder, Type key) { this.binder = binder; this.key = key; impl = key; }
			public IInjectionBinding To<T>() { impl = typeof(T); return this; }
			public IInjectionBinding ToSingleton() { singleton = true; return this; }
			public IInjectionBinding ToValue(object v) { value = v; singleton = true; return this; }
			public IInjectionBinding ToName(object n)
			{
				binder.bindings.Remove((key, name));
				name = n;
				binder.bindings[(key, name)] = this;
				return this;
			}
		}

		sealed class Slot { internal Type type; internal object name; internal Action<object, object> set; }
		sealed class Plan { internal readonly List<Slot> slots = new List<Slot>(); internal readonly List<MethodInfo> post = new List<MethodInfo>(); }

		static readonly Dictionary<Type, Plan> plans = new Dictionary<Type, Plan>();
		readonly Dictionary<(Type, object), Binding> bindings = new Dictionary<(Type, object), Binding>();

		public IInjectionBinding Bind<T>()
		{
			var b = new Binding(this, typeof(T));
			bindings[(typeof(T), null)] = b;
			return b;
		}

		internal object GetInstance(Type type, object name)
		{
			// A missing binding throws InvalidOperationException in this stub, where StrangeIoC
			// throws its own InjectionException.
			if (!bindings.TryGetValue((type, name), out var b))
				throw new InvalidOperationException("Injection: no binding for " + type.FullName + (name != null ? " named " + name : ""));
			if (b.value != null)
				return b.value;
			object made = Activator.CreateInstance(b.impl, true);
			if (b.singleton)
				b.value = made; // kept before injecting, so a cycle gets this same instance
			Inject(made, null);
			return made;
		}

		// Fills every [Inject] property and field (any visibility, base classes too), then runs [PostConstruct] methods.
		// 'local' may supply an unnamed value for a type (the event of a command, the view of a mediator).
		internal void Inject(object target, Func<Type, object> local)
		{
			Plan plan = PlanFor(target.GetType());
			foreach (var s in plan.slots)
			{
				object v = s.name == null && local != null ? local(s.type) : null;
				s.set(target, v ?? GetInstance(s.type, s.name));
			}
			foreach (var m in plan.post)
			{
				try { m.Invoke(target, null); }
				catch (TargetInvocationException e) when (e.InnerException != null) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
		}

		static Plan PlanFor(Type type)
		{
			if (plans.TryGetValue(type, out var plan))
				return plan;
			plan = new Plan();
			var chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				chain.Insert(0, t);
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (Type t in chain)
			{
				foreach (var p in t.GetProperties(all))
				{
					var a = p.GetCustomAttribute<Inject>();
					var setter = p.GetSetMethod(true);
					if (a != null && setter != null)
						plan.slots.Add(new Slot { type = p.PropertyType, name = a.name, set = (o, v) => setter.Invoke(o, new[] { v }) });
				}
				foreach (var f in t.GetFields(all))
				{
					var a = f.GetCustomAttribute<Inject>();
					if (a != null)
						plan.slots.Add(new Slot { type = f.FieldType, name = a.name, set = f.SetValue });
				}
				foreach (var m in t.GetMethods(all))
					if (m.GetCustomAttribute<PostConstruct>() != null && m.GetParameters().Length == 0)
						plan.post.Add(m);
			}
			plans[type] = plan;
			return plan;
		}
	}
}
