using System.Runtime.CompilerServices;

// The client's tests reach its internal classes (ConfigManager and the like).
[assembly: InternalsVisibleTo("RetroGecko.Tests")]
