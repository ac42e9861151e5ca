using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DYMO.CrossPlatform.Common.ServiceLocator
{
	/// <summary>
	/// Exports a class as the implementation of an interface. A singleton export gives one shared instance; an
	/// Override export wins over the other exports of the same interface.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public class DYMOExportAttribute : Attribute
	{
		public DYMOExportAttribute (Type contractType, bool isSingleton = false)
		{
			ContractType = contractType;
			IsSingleton = isSingleton;
		}

		public Type ContractType { get; }

		public bool IsSingleton { get; }

		public bool Override { get; set; }
	}

	/// <summary>
	/// Exports a service: always one shared instance.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public class DYMOServiceExportAttribute : DYMOExportAttribute
	{
		public DYMOServiceExportAttribute (Type contractType) : base (contractType, true) { }
	}

	/// <summary>
	/// Finds the program's exported classes (the [DYMOExport] and [DYMOServiceExport] attributes in every loaded
	/// assembly that references this framework, and in the assemblies they reference) and creates them by interface.
	/// </summary>
	public class ServiceLocator
	{
		class Export
		{
			public Type Type;
			public DYMOExportAttribute Attribute;
			object _instance;

			public object Get ()
			{
				if (!Attribute.IsSingleton)
					return Activator.CreateInstance (Type, true);
				lock (this)
					return _instance ?? (_instance = Activator.CreateInstance (Type, true));
			}
		}

		readonly object _lock = new object ();
		readonly HashSet<Assembly> _scanned = new HashSet<Assembly> ();
		readonly Dictionary<Type, List<Export>> _exports = new Dictionary<Type, List<Export>> ();
		readonly System.Collections.Concurrent.ConcurrentQueue<Assembly> _loaded = new System.Collections.Concurrent.ConcurrentQueue<Assembly> ();

		public static ServiceLocator Instance { get; } = new ServiceLocator ();

		ServiceLocator ()
		{
			AppDomain.CurrentDomain.AssemblyLoad += (s, e) => _loaded.Enqueue (e.LoadedAssembly);
		}

		/// <summary>The export of T, created when the value is first read.</summary>
		public Lazy<T> CreateServiceFromInterface<T> () => new Lazy<T> (CreateTypeFromInterface<T>);

		public T CreateTypeFromInterface<T> ()
		{
			var export = Exports (typeof (T)).FirstOrDefault ()
				?? throw new InvalidOperationException ("No class is exported for " + typeof (T).FullName);
			return (T)export.Get ();
		}

		/// <summary>Every export of T, each created when its value is first read.</summary>
		public IEnumerable<Lazy<T>> CreateMany<T> () => Exports (typeof (T)).Select (e => new Lazy<T> (() => (T)e.Get ())).ToList ();

		List<Export> Exports (Type contract)
		{
			lock (_lock) {
				if (_scanned.Count == 0)
					foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies ())
						Scan (assembly);
				while (_loaded.TryDequeue (out var loaded))
					Scan (loaded);
				return _exports.TryGetValue (contract, out var list) ? list.OrderByDescending (e => e.Attribute.Override).ToList () : new List<Export> ();
			}
		}

		void Scan (Assembly assembly)
		{
			var own = typeof (ServiceLocator).Assembly;
			if (assembly.IsDynamic || !_scanned.Add (assembly))
				return;
			if (assembly != own && !assembly.GetReferencedAssemblies ().Any (r => r.Name == own.GetName ().Name))
				return;
			foreach (var type in Types (assembly))
				foreach (var attribute in type.GetCustomAttributes<DYMOExportAttribute> (false)) {
					if (!_exports.TryGetValue (attribute.ContractType, out var list))
						_exports [attribute.ContractType] = list = new List<Export> ();
					list.Add (new Export { Type = type, Attribute = attribute });
				}
			foreach (var reference in assembly.GetReferencedAssemblies ()) {
				try {
					Scan (Assembly.Load (reference));
				} catch (Exception e) when (e is System.IO.IOException || e is BadImageFormatException) {
				}
			}
		}

		static IEnumerable<Type> Types (Assembly assembly)
		{
			try {
				return assembly.GetTypes ();
			} catch (ReflectionTypeLoadException e) {
				return e.Types.Where (t => t != null);
			}
		}
	}
}
