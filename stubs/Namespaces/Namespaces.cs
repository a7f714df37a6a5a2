// Stand-in for namespaces that src imports but takes nothing from (Code Stage Anti-Cheat Toolkit, CustomLitJson, Kryz.CharacterStats, Tapjoy SDK, Facebook.MiniJSON, the own Veltalor.Common): one internal placeholder class each, so the `using` lines compile.

namespace CodeStage
{
    // Placeholder: src imports CodeStage but uses none of its types.
    internal static class CodeStageNamespacePlaceholder
    {
    }
}

namespace CodeStage.AntiCheat.ObscuredTypes
{
    // Placeholder: no Obscured* type is used.
    internal static class ObscuredTypesNamespacePlaceholder
    {
    }
}

namespace CodeStage.AntiCheat.Time
{
    // Placeholder: no anti-cheat time type is used.
    internal static class AntiCheatTimeNamespacePlaceholder
    {
    }
}

namespace CodeStage.AntiCheat.Genuine
{
    // Placeholder: no genuine-check type is used.
    internal static class GenuineNamespacePlaceholder
    {
    }
}

namespace CodeStage.AntiCheat.Genuine.CodeHash
{
    // Placeholder: no code-hash type is used.
    internal static class CodeHashNamespacePlaceholder
    {
    }
}

namespace CodeStage.AntiCheat.Detectors
{
    // Placeholder: no detector type is used.
    internal static class DetectorsNamespacePlaceholder
    {
    }
}

namespace CustomLitJson
{
    // Placeholder: the LitJSON variant is imported by five files, none uses a type from it.
    internal static class CustomLitJsonNamespacePlaceholder
    {
    }
}

namespace Kryz.CharacterStats
{
    // Placeholder: imported by GardenBG_EditBtn.cs, nothing used.
    internal static class CharacterStatsNamespacePlaceholder
    {
    }
}

namespace Tapjoy
{
    // Placeholder: the Tapjoy SDK is reached only through the own TapjoyManager.
    internal static class TapjoyNamespacePlaceholder
    {
    }
}

namespace Facebook.MiniJSON
{
    // Placeholder: imported by System_InputSysfont.cs, nothing used.
    internal static class FacebookMiniJsonNamespacePlaceholder
    {
    }
}

namespace Veltalor.Common
{
    // Placeholder: imported by SeedTypes.cs, nothing used.
    internal static class VeltalorCommonNamespacePlaceholder
    {
    }
}
