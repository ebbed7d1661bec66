// Stand-in for the uCPf colour picker package: its namespace is imported by the scripts, nothing of
// it is called.
namespace uCPf
{
}
