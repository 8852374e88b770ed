// Stand-in for Unity Gaming Services (Core, Authentication, Lobbies): the sign-in service is not
// rebuilt, and the lobby server is an in-memory store of this process. Calls complete at once.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Lobbies.Models;

namespace Unity.Services.Core
{
    public static class UnityServices
    {
        internal static bool Initialized;

        public static Task InitializeAsync()
        {
            Initialized = true;
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Authentication
{
    public class AuthenticationService
    {
        public static AuthenticationService Instance { get; internal set; } = new AuthenticationService();

        public bool IsSignedIn => PlayerId != null;
        internal string PlayerId { get; private set; }

        public Task SignInAnonymouslyAsync()
        {
            if (!Core.UnityServices.Initialized)
            {
                throw new InvalidOperationException("Unity Services are not initialized");
            }
            PlayerId = Guid.NewGuid().ToString("N");
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Lobbies
{
    public class LobbyServiceException : Exception
    {
        public LobbyServiceException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The lobby server: keeps the lobbies it created, each found by its fresh six-character code.
    /// </summary>
    public class LobbyService
    {
        private const string CodeCharacters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        private readonly Dictionary<string, Lobby> _lobbies = new Dictionary<string, Lobby>();
        private readonly Random _random = new Random();

        public static LobbyService Instance { get; internal set; } = new LobbyService();

        public Task<Lobby> CreateLobbyAsync(string lobbyName, int maxPlayers)
        {
            Player player = SignedInPlayer();
            if (string.IsNullOrEmpty(lobbyName))
            {
                throw new LobbyServiceException("Lobby name cannot be empty");
            }
            string code;
            do
            {
                code = "";
                for (int i = 0; i < 6; i++)
                {
                    code += CodeCharacters[_random.Next(CodeCharacters.Length)];
                }
            } while (_lobbies.ContainsKey(code));
            var lobby = new Lobby(Guid.NewGuid().ToString("N"), lobbyName, code, maxPlayers);
            lobby.Players.Add(player);
            _lobbies[code] = lobby;
            return Task.FromResult(lobby);
        }

        public Task<Lobby> JoinLobbyByCodeAsync(string lobbyCode)
        {
            Player player = SignedInPlayer();
            if (string.IsNullOrEmpty(lobbyCode) || !_lobbies.TryGetValue(lobbyCode, out Lobby lobby))
            {
                throw new LobbyServiceException("Lobby not found");
            }
            if (lobby.Players.Count >= lobby.MaxPlayers)
            {
                throw new LobbyServiceException("Lobby is full");
            }
            lobby.Players.Add(player);
            return Task.FromResult(lobby);
        }

        private static Player SignedInPlayer()
        {
            if (!AuthenticationService.Instance.IsSignedIn)
            {
                throw new LobbyServiceException("Player is not signed in");
            }
            return new Player(AuthenticationService.Instance.PlayerId);
        }
    }
}

namespace Unity.Services.Lobbies.Models
{
    public class Lobby
    {
        public Lobby(string id, string name, string lobbyCode, int maxPlayers)
        {
            Id = id;
            Name = name;
            LobbyCode = lobbyCode;
            MaxPlayers = maxPlayers;
        }

        public string Id { get; }
        public string Name { get; }
        public string LobbyCode { get; }
        public int MaxPlayers { get; }
        public List<Player> Players { get; } = new List<Player>();
    }

    public class Player
    {
        public Player(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
