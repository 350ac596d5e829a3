// Part of the Infragistics stand-in: how masked text includes literals and prompt characters.
namespace Infragistics.Win.UltraWinMaskedEdit
{
    public enum MaskMode { Raw, IncludeLiterals, IncludePromptChars, IncludeBoth, IncludeLiteralsWithPadding }
}
