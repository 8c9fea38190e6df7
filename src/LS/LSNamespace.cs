// VIPData, UGUIController and UIBase import LS; nothing they use is declared in it, so the
// namespace only exists for those using directives.
namespace LS
{
}
