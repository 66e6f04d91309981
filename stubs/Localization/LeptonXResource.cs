// Stands in for the theme's shared text resource; its English texts, our own, are in LeptonXResource.resx.
namespace Volo.Abp.LeptonX.Shared.Localization;

public class LeptonXResource
{
}
