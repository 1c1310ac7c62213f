/*
 * Sub-menu that lists the users stored in Settings and lets the user add or remove them. The
 * usuarios list caches the names last read from Settings and is used for the duplicate check when
 * adding. Removal is driven by the list box. When its collection changes, the handler compares the
 * box with Settings and asks about each missing name, then either deletes it or reloads the box
 * from Settings. Additions made in code detach that handler first, so they are not taken for user
 * edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using System.Windows;
using System.Windows.Controls;
namespace Zenvidor.Panacea.Gioconda.Configuration.Preferences
{

    public partial class MenuUsuarios : UserControl
    {
        List<string> usuarios = new List<string>();

        public MenuUsuarios()
        {
            InitializeComponent();
            listBoxUsuarios.ButtomUp.Visibility = Visibility.Hidden;
            listBoxUsuarios.ButtomDown.Visibility = Visibility.Hidden;
            RellenarUsuarios();
        }

        private void RellenarUsuarios()
        {
            listBoxUsuarios.ClearItems();
            usuarios = Settings.GetUsers();

            // The handler is also attached in XAML. Removing it and adding it back around the fill
            // keeps exactly one subscription and stops these adds from raising deletion prompts.
            listBoxUsuarios.ListBoxCollectionChanged -= listBoxUsuarios_ListBoxCollectionChanged;
            
            foreach(string usuario in usuarios)
            {
                
                UsuarioStruct usuarioArg = new UsuarioStruct(usuario);
                // Settings may return empty names. They are never shown, so the changed handler
                // below also drops "" before comparing.
                if(!String.IsNullOrEmpty(usuario))listBoxUsuarios.AddItem(usuarioArg);
            }
            listBoxUsuarios.ListBoxCollectionChanged += listBoxUsuarios_ListBoxCollectionChanged;

        }

        public class UsuarioStruct
        {
            public UsuarioStruct(string name)
            {
               Image = new Uri("pack://application:,,,/" + typeof(MenuUsuarios).Assembly.GetName().Name + ";component/Img/editarperfil.jpg");
               Name = name;
            }
            public string Name { get; set; }
            public Uri Image { get; set; }
        }

        private void anadirUsuario_Click(object sender, RoutedEventArgs e)
        {
            string nuevoUsuario = nuevoUsuarioTextBox.Text.Trim().ToLower();
            // The name is trimmed and lowercased, as Settings.AddUser stores it, so a name that
            // differs from a stored one only in case is refused too.
            if (!String.IsNullOrEmpty(nuevoUsuario) && !(usuarios.Contains(nuevoUsuario)))
            {
                Settings.AddUser(nuevoUsuario,false); //Se añade el nuevo usuario con las preferencias del usuario actual

                UsuarioStruct usuario = new UsuarioStruct(nuevoUsuario);
                // The handler is detached so that this add is not compared against Settings as a
                // possible removal.
                listBoxUsuarios.ListBoxCollectionChanged -= listBoxUsuarios_ListBoxCollectionChanged;
                listBoxUsuarios.AddItem(usuario);
                listBoxUsuarios.ListBoxCollectionChanged += listBoxUsuarios_ListBoxCollectionChanged;
                // Keeping the cache in sync makes a second click with the same name fall into the
                // duplicate branch.
                usuarios.Add(nuevoUsuario);
                CustomMessage.Show("Inserción del nuevo usuario","Se ha añadido un nuevo usuario a Gioconda con las preferencias del usuario actual.",MessageBoxButton.OK,CustomMessageType.Information);
                
                nuevoUsuarioTextBox.Text = "";
            }
            else CustomMessage.Show("No ha sido posible la inserción del nuevo usuario", "No se puede añadir un usuario que ya existe o con nombre vacio.", MessageBoxButton.OK, CustomMessageType.Alert);

        }

        private void listBoxUsuarios_ListBoxCollectionChanged(object sender, ItemCollection listBoxItems)
        {
            // Example: Settings holds a, b and c and the box now shows a and c, so after the loop
            // below only b is left to delete.
            List<string> usuariosAEliminar = Settings.GetUsers().ToList();
            usuariosAEliminar.Remove("");
            foreach (UsuarioStruct user in listBoxItems)
            {
                usuariosAEliminar.Remove(user.Name);
            }
            string mensaje = "";

            foreach (string usuaAEliminar in usuariosAEliminar)
            {

                mensaje = "¿Esta seguro que desea eliminar este usuario?";
                // Deleting the current user gets an extra warning that the default preferences
                // will be restored.
                if (usuaAEliminar.Equals(Settings.GetCurrentUser()))
                {
                    mensaje += " Va ha eliminar el usuario actual, se reestableceran las preferencias por defecto.";
                }

                MessageBoxResult result = CustomMessage.Show("Eliminación de usuario", mensaje, MessageBoxButton.YesNoCancel, CustomMessageType.Question);

                // Yes deletes the user from Settings. No or Cancel reloads the box from Settings,
                // which puts the removed name back.
                if (result == MessageBoxResult.Yes)
                {
                    Settings.DeleteUser(usuaAEliminar);
                    usuarios.Remove(usuaAEliminar);
                }
                else RellenarUsuarios();
               
                
            }
        }



    }
}
