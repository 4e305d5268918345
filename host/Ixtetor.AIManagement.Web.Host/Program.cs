/*
 * Builds the web app from the host module, initializes every module, then runs it.
 */
using Ixtetor.AIManagement.Web.Host;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddApplication<AIManagementWebHostModule>();
var app = builder.Build();
app.InitializeApplication();
app.Run();

public partial class Program;
