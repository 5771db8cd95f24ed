// Stand-in for StrangeIoC's commands (Command, ICommandBinder / ICommandBinding and the binder that runs the chains); the library is not available here.
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.impl;

namespace strange.extensions.command.api
{
	public interface ICommandBinding
	{
		ICommandBinding To<T>();
		ICommandBinding InSequence();
		ICommandBinding Once();
		ICommandBinding Pooled();
	}

	public interface ICommandBinder
	{
		ICommandBinding Bind(object trigger);
	}
}

namespace strange.extensions.command.impl
{
	// A command ends when Execute returns, unless it called Retain: then it ends on Release (or Fail).
	public class Command
	{
		internal CommandBinder binder;
		internal CommandBinder.Binding binding;
		internal IEvent evt;
		internal int step;
		internal bool retained, failed, finished, executing;

		public virtual void Execute() { }

		public virtual void Retain() { retained = true; }

		public virtual void Release()
		{
			retained = false;
			binder?.Finish(this);
		}

		// Ends the command and stops its sequence: the commands after it do not run.
		public void Fail()
		{
			failed = true;
			retained = false;
			binder?.Finish(this);
		}

		protected static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : UnityEngine.Object
		{
			return (T)UnityEngine.Object.Instantiate((UnityEngine.Object)original, position, rotation);
		}

		protected static void Destroy(UnityEngine.Object obj, float t) { UnityEngine.Object.Destroy(obj, t); }

		protected static void DestroyImmediate(UnityEngine.Object obj, bool allowDestroyingAssets) { UnityEngine.Object.DestroyImmediate(obj, allowDestroyingAssets); }

		protected static UnityEngine.Object[] FindObjectsOfType(Type type) { return UnityEngine.Object.FindObjectsOfType(type); }
	}

	// Runs the command chain bound to an event type. Without InSequence every command starts in turn, none waiting
	// for another; with InSequence the next starts when the previous ends, and a failed one stops the chain.
	// Pooled reuses ended instances (injected again on each use); Once drops the binding when it fires.
	// An exception out of a command is printed with its stack and counts as a failure.
	public class CommandBinder : ICommandBinder
	{
		internal sealed class Binding : ICommandBinding
		{
			internal readonly List<Type> commands = new List<Type>();
			internal bool sequence, once, pooled;
			public ICommandBinding To<T>() { commands.Add(typeof(T)); return this; }
			public ICommandBinding InSequence() { sequence = true; return this; }
			public ICommandBinding Once() { once = true; return this; }
			public ICommandBinding Pooled() { pooled = true; return this; }
		}

		readonly Dictionary<object, Binding> bindings = new Dictionary<object, Binding>();
		readonly Dictionary<Type, Stack<Command>> pool = new Dictionary<Type, Stack<Command>>();
		readonly InjectionBinder injector;

		internal CommandBinder(InjectionBinder injector) { this.injector = injector; }

		public ICommandBinding Bind(object trigger)
		{
			var b = new Binding();
			bindings[trigger] = b;
			return b;
		}

		internal void ReactTo(IEvent evt)
		{
			if (evt.type == null || !bindings.TryGetValue(evt.type, out var b))
				return;
			if (b.once)
				bindings.Remove(evt.type);
			if (b.sequence)
			{
				if (b.commands.Count > 0)
					Run(b, evt, 0);
			}
			else
			{
				for (int i = 0; i < b.commands.Count; i++)
					Run(b, evt, i);
			}
		}

		void Run(Binding b, IEvent evt, int step)
		{
			Type type = b.commands[step];
			Command c = b.pooled && pool.TryGetValue(type, out var idle) && idle.Count > 0 ? idle.Pop() : (Command)Activator.CreateInstance(type, true);
			c.binder = this;
			c.binding = b;
			c.evt = evt;
			c.step = step;
			c.retained = c.failed = c.finished = false;
			c.executing = true;
			try
			{
				injector.Inject(c, t => t == typeof(IEvent) ? evt : null);
				Console.WriteLine("Command: " + type.Name);
				c.Execute();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				c.failed = true;
				c.retained = false;
			}
			c.executing = false;
			if (c.finished)
				Recycle(c); // it ended inside Execute: only now may it go back to the pool
			else if (!c.retained)
				Finish(c);
		}

		internal void Finish(Command c)
		{
			if (c.finished || c.binding == null)
				return;
			c.finished = true;
			Binding b = c.binding;
			IEvent evt = c.evt;
			int next = c.step + 1;
			bool goOn = b.sequence && !c.failed && next < b.commands.Count;
			if (!c.executing)
				Recycle(c);
			if (goOn)
				Run(b, evt, next);
		}

		void Recycle(Command c)
		{
			if (!c.binding.pooled)
				return;
			Type type = c.GetType();
			if (!pool.TryGetValue(type, out var idle))
				pool[type] = idle = new Stack<Command>();
			if (!idle.Contains(c))
				idle.Push(c);
		}
	}
}
