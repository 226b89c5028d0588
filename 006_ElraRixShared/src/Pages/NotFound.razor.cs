using ElraRix.Shared.Layout;
using Microsoft.AspNetCore.Components;

namespace ElraRix.Shared.Pages;

[Route("/not-found")]
[Layout(typeof(MainLayout))]
public partial class NotFound : ComponentBase
{
}
