// Local stand-in for Blazor.Bootstrap's toast types (the package is not served).
namespace BlazorBootstrap;

public class ToastMessage
{
    public string Message { get; set; }
}

public enum ToastsPlacement
{
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}
