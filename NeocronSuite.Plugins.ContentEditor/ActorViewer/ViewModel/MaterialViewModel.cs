/*
 * Lets the user pick an image file and writes it into the actor's material slot chosen by Index.
 * The load handler decodes the file, re-encodes it as a 24-bit Genesis bitmap, and uses the file's
 * raw bytes instead for .dds input. It then builds a ModelMaterial from those bytes, hands it to
 * Actor, passes the same bytes to Actor.saveMaterial and calls ReloadAction.
 */
namespace NeocronSuite.Plugins.ContentEditor.ActorViewer.ViewModel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Forms;
    using Neocron.Pegasus.Media.Imaging.Contracts;
    using Neocron.Pegasus.Media.Imaging.Enums;
    using uneX.Hurricane;
    using uneX.Hurricane.Xaml;

    public class MaterialViewModel : ViewModel<MaterialViewModel>
    {
       private int _index;

       /// <summary>
       /// Material slot passed to the actor on load; the setter raises the change notification even
       /// when the value is unchanged.
       /// </summary>
       public int Index
       {
          get { return _index; }
          set
          {
             _index = value;
             Notify(nameof(Index));
          }
       }

       public UiCommand LoadCommand { get; set; }
       public UiCommand SaveCommand { get; set; }
       public ModelActor Actor { get; set; }

       public Action ReloadAction { get; set; }

       /// <summary>
       /// Actor must be assigned before LoadCommand runs, because the handler uses it without a
       /// null check.
       /// </summary>
       public MaterialViewModel()
       {
          LoadCommand = new UiCommand();
          LoadCommand.OnExecution += LoadCommand_OnExecution;
          SaveCommand = new UiCommand();
          SaveCommand.OnExecution += SaveCommand_OnExecution;
       }

       private void SaveCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
       {
       }

       private void LoadCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
       {
          // FilterIndex is 1-based, so 7 preselects the DirectDraw Surface entry.
          using (var ofd = new OpenFileDialog()
          {
             Filter = "Pegasus Bitmap (*.pgbm)|*.pgbm|Windows Bitmap (*.bmp)|*.bmp|Portable Graphics (*.png)|*.png|JPEG (*.jpg)|*.jpg|Genesis3D Bitmap (*.gebmp)|*.gebmp|TIFF (*.tiff)|*.tiff|DirectDraw Surface (*.dds)|*.dds",
             FilterIndex = 7,
             RestoreDirectory = true
          })
          if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
          {
             var processor = IoC.Required<IImageProcessor>();
             byte[] data;
             // Every picked file, .dds included, is decoded and converted here, so a file the
             // processor cannot read fails before the .dds branch below.
             using (var bitmap = processor.Get(System.IO.File.ReadAllBytes(ofd.FileName), PegasusBitmapType.Unknown))
             {
                data = processor.Get<Neocron.Pegasus.Media.Imaging.Bitmaps.GenesisBitmap>(bitmap).Save(System.Drawing.Imaging.PixelFormat.Format24bppRgb);
             }

             // Lower-casing the extension makes ".DDS" match as well.
             if (System.IO.Path.GetExtension(ofd.FileName).ToLower() == ".dds")
                data = System.IO.File.ReadAllBytes(ofd.FileName);

             using (var ms = new System.IO.MemoryStream(data))
             {
                var material = new ModelMaterial(ms);
                Actor.setMaterial(material, Index);
                // Rewinds so saveMaterial reads the data from the start, whatever position the
                // ModelMaterial constructor left.
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                Actor.saveMaterial(ms, Index);
                // ReloadAction is optional; when null, nothing is refreshed.
                ReloadAction?.Invoke();
             }
          }
       }
    }
}
