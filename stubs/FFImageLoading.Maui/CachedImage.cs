// Stand-in for FFImageLoading.Maui's image views: CachedImage and SvgCachedImage. They keep Source,
// Aspect and Transformations and load the source's bytes through the registered image service.
using FFImageLoading.Work;
using Microsoft.Extensions.DependencyInjection;

namespace FFImageLoading.Maui;

public class CachedImage : View
{
    public static readonly BindableProperty SourceProperty =
        BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage),
            propertyChanged: (b, _, n) => ((CachedImage)b).OnSourceChanged((ImageSource?)n));

    public static readonly BindableProperty AspectProperty =
        BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);

    public static readonly BindableProperty TransformationsProperty =
        BindableProperty.Create(nameof(Transformations), typeof(List<ITransformation>), typeof(CachedImage),
            defaultValueCreator: _ => new List<ITransformation>());

    public ImageSource? Source
    {
        get => (ImageSource?)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }

    public Aspect Aspect
    {
        get => (Aspect)GetValue(AspectProperty);
        set => SetValue(AspectProperty, value);
    }

    public List<ITransformation> Transformations
    {
        get => (List<ITransformation>)GetValue(TransformationsProperty);
        set => SetValue(TransformationsProperty, value);
    }

    /// <summary>The last load of Source through the image service (null bytes when it has none).</summary>
    public Task<byte[]?> Loading { get; private set; } = Task.FromResult<byte[]?>(null);

    private void OnSourceChanged(ImageSource? source)
    {
        var service = IPlatformApplication.Current?.Services.GetService<IImageService>() as ImageService;
        Loading = service?.LoadAsync(source) ?? Task.FromResult<byte[]?>(null);
    }
}

public class SvgCachedImage : CachedImage
{
}
