// Stand-in for the maker's DTM framework assemblies DtmTools and FunctionsManager (not to be had):
// only using directives name these namespaces, nothing in them is called.

namespace DtmTools
{
}

namespace FunctionsManager.Functions
{
}
