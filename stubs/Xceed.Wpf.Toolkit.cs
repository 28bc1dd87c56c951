// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), which no package registry here serves.
// The sources only name its namespaces in `using` lines and call nothing of it, so this file declares
// those two namespaces and nothing else.
namespace Xceed.Wpf.Toolkit
{
}

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
}
