using UnityEngine;

public class Crystal : MonoBehaviour
{
    public CrystalType crystalType; // Cor contada pelo PlayerCrystalController

    void Start()
    {
        // Só registra se for drop dinâmico
        if (!gameObject.scene.isLoaded)
        {
            Debug.Log("[Crystal] Registrando cristal dinâmico: " + gameObject.name);
            DropManager.Instance?.RegisterDrop(gameObject);
        }
        else
        {
            Debug.Log("[Crystal] Cristal de cenário ignorado: " + gameObject.name);
        }
    }

    void OnDestroy()
    {
        // Limpa do DropManager se ele existir
        if (!gameObject.scene.isLoaded)
        {
            Debug.Log("[Crystal] OnDestroy chamado em drop: " + gameObject.name);
            DropManager.Instance?.UnregisterDrop(gameObject);
        }
    }
}
