// Stand-in for the ReactiveUI.Fody weaver (package not served here): rewrites the setter of each
// auto-property marked [Reactive] into this.RaiseAndSetIfChanged(ref <backing field>, value, "<name>").
using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;

public class ModuleWeaver : BaseModuleWeaver
{
    private const string ReactiveAttributeName = "ReactiveUI.Fody.Helpers.ReactiveAttribute";

    /// <summary>
    /// Only [Reactive] properties are rewritten here, whereas ReactiveUI.Fody also weaves
    /// [ObservableAsProperty] and [ReactiveDependency] properties.
    /// </summary>
    public override void Execute()
    {
        var raiseAndSetIfChanged = ModuleDefinition.ImportReference(FindTypeDefinition("ReactiveUI.IReactiveObjectExtensions")
            .Methods.Single(method => method.Name == "RaiseAndSetIfChanged"));

        foreach (var type in ModuleDefinition.GetTypes())
        {
            foreach (var property in type.Properties.Where(item => item.SetMethod != null
                && item.CustomAttributes.Any(attribute => attribute.AttributeType.FullName == ReactiveAttributeName)))
            {
                var backingField = type.Fields.Single(field => field.Name == $"<{property.Name}>k__BackingField");
                var call = new GenericInstanceMethod(raiseAndSetIfChanged);
                call.GenericArguments.Add(type);
                call.GenericArguments.Add(property.PropertyType);

                var body = property.SetMethod.Body;
                body.Instructions.Clear();
                var il = body.GetILProcessor();
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldflda, backingField);
                il.Emit(OpCodes.Ldarg_1);
                il.Emit(OpCodes.Ldstr, property.Name);
                il.Emit(OpCodes.Call, call);
                il.Emit(OpCodes.Pop);
                il.Emit(OpCodes.Ret);
            }
        }
    }

    public override IEnumerable<string> GetAssembliesForScanning()
    {
        yield return "ReactiveUI";
    }
}
