/*
 * Maps each IconEnum to an embedded PNG resource, loads the bytes for each resource name into a
 * shared cache, and hands out one IIcon per enum value. Each IIcon decodes, recolors and resizes
 * bitmaps on demand. Caching happens at three levels: raw bytes per resource name in loadedData,
 * containers per enum value in iconsByEnumn, and finished bitmaps per size and color inside each
 * IconContainer. Recoloring keeps each pixel's alpha and replaces its color channels with the
 * requested color, so the glyph's shape and soft edges stay intact while its color changes.
 */
namespace Seldavio.UI.Wpf.Resources;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.Objects;
using Seldavio.UI.Wpf.Imaging;

using BitmapSource = System.Windows.Media.Imaging.BitmapSource;
using Color = System.Windows.Media.Color;

/// <summary>
/// Callers reach icons only through GetIcon, which returns an IIcon whose GetBitmap does the
/// decoding work.
/// </summary>
public static class IconResources
{
    
    #region Static

    /// <summary>
    /// Names are relative to this class's namespace, because GetResourceData prefixes it before
    /// looking up the manifest resource. An entry must match the embedded resource's name exactly.
    /// Any enum value other than None that lacks an entry throws KeyNotFoundException from the
    /// indexer in GetIconData.
    /// </summary>
    private static readonly IReadOnlyDictionary<IconEnum, string> iconResources = new Dictionary<IconEnum, string>
    {
        { IconEnum.Undo,  "Icons.baseline_undo_black_48dp.png" },
        { IconEnum.Redo, "Icons.baseline_redo_black_48dp.png" },
        { IconEnum.Download, "Icons.baseline_save_alt_black_48dp.png" },
        { IconEnum.Menu, "Icons.baseline_menu_black_48dp.png" },
        { IconEnum.Add, "Icons.baseline_add_black_48dp.png" },
        { IconEnum.OpenFile, "Icons.baseline_file_open_black_48dp.png" },
        { IconEnum.ImportFile, "Icons.baseline_drive_file_move_outline_black_48dp.png" },
        { IconEnum.Projects, "Icons.baseline_file_copy_black_48dp.png" },
        { IconEnum.Settings, "Icons.baseline_settings_black_48dp.png" },
        { IconEnum.License, "Icons.baseline_key_black_48dp.png" },
        { IconEnum.ThreeDotsHorizontal, "Icons.baseline_more_horiz_black_48dp.png" },
        { IconEnum.ThreeDotsVertical, "Icons.baseline_more_vert_black_48dp.png" },
        { IconEnum.Close, "Icons.baseline_close_black_48dp.png" },
        { IconEnum.Question, "Icons.baseline_question_mark_black_48dp.png" },
        { IconEnum.Warning, "Icons.baseline_warning_amber_black_48dp.png" },
        { IconEnum.Information, "Icons.baseline_info_outline_black_48dp.png" },
        { IconEnum.Error, "Icons.baseline_report_black_48dp.png" },
        { IconEnum.Help, "Icons.baseline_live_help_black_48dp.png" },
        { IconEnum.Camera, "Icons.baseline_camera_alt_black_48dp.png" },
        { IconEnum.RotateLeft, "Icons.baseline_rotate_left_black_48dp.png" },
        { IconEnum.RotateRight, "Icons.baseline_rotate_right_black_48dp.png" },
        { IconEnum.Trashcan, "Icons.baseline_delete_outline_black_48dp.png" },
        { IconEnum.Expand, "Icons.baseline_expand_more_black_48dp.png" },
        { IconEnum.Collapse, "Icons.baseline_expand_less_black_48dp.png" },
        { IconEnum.Link, "Icons.baseline_insert_link_black_48dp.png" },
        { IconEnum.Left, "Icons.baseline_keyboard_arrow_left_black_48dp.png" },
        { IconEnum.Right, "Icons.baseline_keyboard_arrow_right_black_48dp.png" },
        { IconEnum.DoubleArrowDown, "Icons.baseline_keyboard_double_arrow_down_black_48dp.png" },
        { IconEnum.DoubleArrowUp, "Icons.baseline_keyboard_double_arrow_up_black_48dp.png" },
        { IconEnum.DoubleArrowRight, "Icons.baseline_keyboard_double_arrow_right_black_48dp.png" },
        { IconEnum.DoubleArrowLeft, "Icons.baseline_keyboard_double_arrow_left_black_48dp.png" },
        { IconEnum.Search, "Icons.baseline_search_black_48dp.png" },
        { IconEnum.EditText, "Icons.baseline_edit_note_black_48dp.png" },
        { IconEnum.MeasureTypeUnspecified, "Icons.baseline_check_box_outline_blank_black_48dp.png" },
        { IconEnum.MeasureTypeComment, "Icons.baseline_sticky_note_2_black_48dp.png" },
        { IconEnum.MeasureTypeConstructionSafeguard, "Icons.baseline_build_circle_black_48dp.png" },
        { IconEnum.MeasureTypeDocumentation, "Icons.baseline_description_black_48dp.png" },
        { IconEnum.MeasureTypeMarking, "Icons.baseline_label_black_48dp.png" },
        { IconEnum.MeasureTypeOther, "Icons.baseline_notes_black_48dp.png" },
        { IconEnum.Portrait, "Icons.baseline_crop_portrait_black_48dp.png" },
        { IconEnum.Landscape, "Icons.baseline_crop_landscape_black_48dp.png" },
        { IconEnum.Filter, "Icons.baseline_filter_alt_black_48dp.png" },
        { IconEnum.Check, "Icons.baseline_check_black_48dp.png" },
        { IconEnum.Save, "Icons.baseline_save_black_48dp.png" },
        { IconEnum.ContactSupport, "Icons.baseline_contact_support_black_48dp.png" },
        { IconEnum.CrisisAlert, "Icons.baseline_crisis_alert_black_48dp.png" },
        { IconEnum.PersonalInjury, "Icons.baseline_personal_injury_black_48dp.png" },
        { IconEnum.Shield, "Icons.baseline_shield_black_48dp.png" },
        { IconEnum.Construction, "Icons.baseline_construction_black_48dp.png" },
        { IconEnum.CheckCircle, "Icons.baseline_check_circle_black_48dp.png" },
        { IconEnum.ErrorOutline, "Icons.baseline_error_outline_black_48dp.png" },
        { IconEnum.CalendarMonth, "Icons.baseline_calendar_month_black_48dp.png" },
        { IconEnum.PrecisionManufacturing, "Icons.baseline_precision_manufacturing_black_48dp.png" },
        { IconEnum.AddCircleOutline, "Icons.baseline_add_circle_outline_black_48dp.png" },
        { IconEnum.Verified, "Icons.baseline_verified_black_48dp.png" },
        { IconEnum.UserAid, "Icons.baseline_engineering_black_48dp.png" },
        { IconEnum.TrendingDown, "Icons.baseline_trending_down_black_48dp.png" },
        { IconEnum.TrendingFlat, "Icons.baseline_trending_flat_black_48dp.png" },
        { IconEnum.TrendingUp, "Icons.baseline_trending_up_black_48dp.png" },
        { IconEnum.Attachment, "Icons.baseline_attachment_black_48dp.png" },
        { IconEnum.Images, "Icons.baseline_collections_black_48dp.png" },
        { IconEnum.MetaData, "Icons.baseline_data_object_black_48dp.png" },
        { IconEnum.TextResizingHoriz, "Icons.baseline_swap_horiz_black_48dp.png" },
        { IconEnum.SentimentSmileMo, "Icons.baseline_sentiment_satisfied_black_48dp.png" },
        { IconEnum.SentimentAngryMo, "Icons.baseline_sentiment_very_dissatisfied_black_48dp.png" },
        { IconEnum.Archive, "Icons.baseline_archive_black_48dp.png" },
        { IconEnum.ShieldQuestion, "Icons.baseline_gpp_maybe_black_48dp.png" },
        { IconEnum.IconLarge_Image, "Icons.baseline_image_black_48dp.png" },
        { IconEnum.WarningLargeYellow, "Icons.baseline_warning_black_48dp.png" },
        { IconEnum.FilterList, "Icons.baseline_filter_list_black_48dp.png" },
        { IconEnum.SignIn, "Icons.baseline_login_black_48dp.png" },
        { IconEnum.RocketsIdentifier, "Icons.baseline_rocket_launch_black_48dp.png" },
        { IconEnum.WarningTriangleIdentifier, "Icons.baseline_report_problem_black_48dp.png" },
        { IconEnum.OkCircleIdentifier, "Icons.baseline_check_circle_outline_black_48dp.png" },
        { IconEnum.Execute, "Icons.baseline_play_arrow_black_48dp.png" },
        { IconEnum.InlineEditing, "Icons.baseline_edit_black_48dp.png" },
        { IconEnum.HistoryBack, "Icons.baseline_arrow_back_black_48dp.png" },
        { IconEnum.HistoryForward, "Icons.baseline_arrow_forward_black_48dp.png" },
    };

    /// <summary>
    /// Keyed by resource name and shared by every icon. As a ConcurrentDictionary it tolerates
    /// concurrent lookups, but under contention the load factory may run more than once for the
    /// same name, and only one result is kept.
    /// </summary>
    private static readonly ConcurrentDictionary<string, byte[]> loadedData = new();



    #endregion // Static

    
    #region  Methods

    /// <summary>
    /// None returns empty bytes without touching the map. Every other value must have an entry in
    /// iconResources.
    /// </summary>
    private static byte[] GetIconData(IconEnum icon)
    {
        if (icon == IconEnum.None)
        {
            return Array.Empty<byte>();
        }
        
        return GetResourceData(iconResources[icon]);
    }

    #endregion // Methods

    #region Resource

    /// <summary>
    /// Keeps a container per enum value for the life of the process, so every caller asking for the
    /// same icon shares the bitmaps that container has already produced.
    /// </summary>
    private static readonly Dictionary<IconEnum, IIcon> iconsByEnumn = new();

    /// <summary>
    /// Builds the container only the first time a value is requested; later calls return the stored
    /// one.
    /// </summary>
    public static IIcon GetIcon(this IconEnum icon)
    {
        return iconsByEnumn.GetOrAdd(icon, () => new IconContainer(icon));
    }

    #endregion // Resource

    #region Native Resource

    private static byte[] GetResourceData(string resourceName)
    {
        // Looks up the manifest name as namespace + "." + resource name, for example
        // "Seldavio.UI.Wpf.Resources.Icons.baseline_undo_black_48dp.png". A missing resource
        // yields an empty array, which is cached as well, so the lookup is not repeated. The
        // lambda's parameter is unused because resourceName is captured.
        return loadedData.GetOrAdd(resourceName, (n) =>
        {
            Type t = typeof(IconResources);
            var resourceStream = t.Assembly.GetManifestResourceStream(t.Namespace + "." + resourceName);
            if (resourceStream != null)
            {
                var data = BinaryUtil.ReadAllBytes(resourceStream);
                resourceStream.Close();
                resourceStream.Dispose();
            
                return data;
            }

            return Array.Empty<byte>();
        });
    }

    #endregion // Native Resource
    
    #region Nested types

    /// <summary>
    /// Identifies one rendered variant of an icon: the requested square size, plus an optional
    /// tint, where null means the original colors.
    /// </summary>
    private sealed record CacheKey(int size, Color? color);
    
    /// <summary>
    /// Two keys are equal when their sizes match and either both have no color or both have the
    /// same color.
    /// </summary>
    private sealed class CacheComparer : EqualityComparerBase<CacheKey>
    {
        protected override bool AreNonNullEqual(CacheKey x, CacheKey y)
        {
            if (x.size != y.size) return false;
            if (x.color.HasValue != y.color.HasValue) return false;
            if (x.color.HasValue)
            {
                return x.color.Value == y.color.Value; 
            }

            return true; 
        }

        /// <summary>
        /// A key without a color hashes to its size alone, so size 24 hashes to 24. A colored key
        /// XORs the size with the color's hash.
        /// </summary>
        protected override int GetNonNullHashCode(CacheKey obj)
        {
            if (!obj.color.HasValue)
            {
                return obj.size; 
            }

            return obj.size ^ obj.color.Value.GetHashCode();
        }
    }
    
    private sealed class IconContainer : IIcon
    {
        private IconEnum icon;
        
        /// <summary>
        /// Per-icon cache of finished bitmaps. Its entries are never removed, so every distinct
        /// size and color pair requested stays in memory.
        /// </summary>
        private readonly Dictionary<CacheKey, BitmapSource> imageCache; 

        public IconContainer(IconEnum icon)
        {
            this.icon = icon;
            imageCache = new Dictionary<CacheKey, BitmapSource>(new CacheComparer());

        }

        /// <summary>
        /// On a cache miss, the bitmap is decoded from the shared bytes, recolored if a color is
        /// given, resized to size×size when needed, and then stored under the key.
        /// </summary>
        BitmapSource IIcon.GetBitmap(int size, Color? color)
        {
            var cacheKey = new CacheKey(size, color);
             
            return imageCache.GetOrAdd(cacheKey, () =>
            {
                BitmapSource source = ImageEncoderService.BitmapSourceFromBytes(GetIconData(icon)); 
                
                if (color != null)
                {
                    // Bytes per row equal width times bytes per pixel. For example, 48 pixels at
                    // 32 bits per pixel gives 48 × 4 = 192. The loop below steps 4 bytes per pixel
                    // in B, G, R, A order, so the decoded image is expected to be 32-bit BGRA.
                    int stride = source.PixelWidth * (source.Format.BitsPerPixel / 8);

// Define an output buffer
                    byte[] outputBuffer = new byte[source.PixelHeight * stride];
                    // A null rectangle is not passed here, so the whole image is copied, row after
                    // row, into the buffer.
                    source.CopyPixels(outputBuffer, stride, 0);
                    // Receives the recolored pixels, and has the same length as the copied buffer.
                    byte[] originalPixels = new byte[outputBuffer.Length];

                    int i;
                
                    // Get the red, green, and blue values to fill the image with
                    byte redValue = color.Value.R;
                    byte greenValue = color.Value.G;
                    byte blueValue = color.Value.B;
                
                    // Loop through the pixels
                    for (i = 0; i < outputBuffer.Length; i += 4)
                    {
                        originalPixels[i] = blueValue;     // B value
                        originalPixels[i + 1] = greenValue; // G value
                        originalPixels[i + 2] = redValue;   // R value
                        // Alpha comes from the decoded image, so a half-transparent edge pixel
                        // (alpha 128) stays at 128 in the new color.
                        originalPixels[i + 3] = outputBuffer[i + 3];
                    }
                    
                    // The image is rebuilt as Bgra32 at 192 DPI from the recolored buffer, with
                    // the same size and stride as the source.
                    source = BitmapSource.Create(
                        source.PixelWidth, source.PixelHeight,
                        192, 192,
                        System.Windows.Media.PixelFormats.Bgra32, null, originalPixels, stride);
                }
                
                // Resizing happens only when the image is not already square at the requested
                // size. For example, a 48-pixel source asked for at 24 is scaled to 24×24 at 192
                // DPI, while a 48-pixel request keeps the decoded image as is.
                if (source.PixelWidth != size || source.PixelHeight != size)
                {
                    source = BitmapSourceUtil.ResizeImage(source, new(size, size), 192);
                }
                
                // Stored in imageCache under the key, so later calls with the same size and color
                // skip decoding entirely.
                return source; 
            });
        }
    }
    
    #endregion // Nested types
}
