namespace Ixtetor.AIManagement.Localization;

/// <summary>The module's texts, in AIManagementResource.json beside this class.</summary>
public class AIManagementResource;
